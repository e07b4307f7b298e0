-- Stand-in for the SuperOffice CRM database: the tables that the data-access layer (004's
-- transfer objects) reads and writes, in the schema that stubs/CrmDatabase/start.sh creates.
-- Dates are unix seconds (0: none). sequence holds the last key issued per table number.
CREATE TABLE address (
  address_id integer PRIMARY KEY, owner_id integer NOT NULL DEFAULT 0,
  atype_idx smallint NOT NULL DEFAULT 0, zipcode varchar(1300), city varchar(1300),
  state varchar(1300), county varchar(1300), address1 varchar(1300), address2 varchar(1300),
  address3 varchar(1300), registered integer NOT NULL DEFAULT 0,
  registered_associate_id integer NOT NULL DEFAULT 0, updated integer NOT NULL DEFAULT 0,
  updated_associate_id integer NOT NULL DEFAULT 0, updated_count smallint NOT NULL DEFAULT 0,
  valid_from integer, valid_to integer, wgs84latitude double precision,
  wgs84longitude double precision
);
CREATE TABLE appointment (
  appointment_id integer PRIMARY KEY, contact_id integer, person_id integer,
  associate_id integer NOT NULL DEFAULT 0, group_idx integer NOT NULL DEFAULT 0,
  registered integer NOT NULL DEFAULT 0, registered_associate_id integer,
  done integer NOT NULL DEFAULT 0, do_by integer, leadtime smallint,
  task_idx integer NOT NULL DEFAULT 0, priority_idx integer, type smallint, status smallint,
  private smallint, alarm smallint, text_id integer, project_id integer, mother_id integer,
  document_id integer, color_index smallint, invited_person_id integer, active_date integer,
  end_date integer, lag_time smallint, source smallint, userdef_id integer, userdef2_id integer,
  updated integer NOT NULL DEFAULT 0, updated_associate_id integer NOT NULL DEFAULT 0,
  updated_count smallint NOT NULL DEFAULT 0, active_links integer, recurrence_rule_id integer,
  location varchar(1300), allday_event smallint, free_busy smallint, reject_counter smallint,
  email_id integer, reject_reason varchar(1300), has_alarm smallint, assigned_by integer,
  preferred_tz_location integer, sale_id integer, suggested_appointment_id integer,
  suggested_document_id integer, is_milestone smallint, opportunity_id integer
);
CREATE TABLE associate (
  associate_id integer PRIMARY KEY, name varchar(1300), rank smallint, tooltip varchar(1300),
  deleted smallint, group_idx integer NOT NULL DEFAULT 0, lastlogin integer NOT NULL DEFAULT 0,
  lastlogout integer NOT NULL DEFAULT 0, person_id integer NOT NULL DEFAULT 0,
  checklistlimit integer NOT NULL DEFAULT 0, type smallint, user_flags varchar(1300),
  registered integer NOT NULL DEFAULT 0, registered_associate_id integer NOT NULL DEFAULT 0,
  updated integer NOT NULL DEFAULT 0, updated_associate_id integer NOT NULL DEFAULT 0,
  updated_count smallint NOT NULL DEFAULT 0, is_location smallint, tz_location_id integer,
  location_address varchar(1300), ejuser_id integer, encrypted_check varchar(1300),
  reserved varchar(1300), reserved2 varchar(1300), osname varchar(1300), mailname varchar(1300),
  time_zone_id integer
);
CREATE TABLE binaryobject (
  binaryobject_id integer PRIMARY KEY, conceptual_type varchar(1300), mime_type varchar(1300),
  description varchar(1300), original_size integer NOT NULL DEFAULT 0,
  blob_size integer NOT NULL DEFAULT 0, is_zipped smallint NOT NULL DEFAULT 0,
  is_encrypted smallint NOT NULL DEFAULT 0, extra_info varchar(1300), binary_data bytea,
  registered integer NOT NULL DEFAULT 0, registered_associate_id integer NOT NULL DEFAULT 0,
  updated integer NOT NULL DEFAULT 0, updated_associate_id integer NOT NULL DEFAULT 0,
  updated_count smallint NOT NULL DEFAULT 0
);
CREATE TABLE binaryobjectlink (
  binaryobjectlink_id integer PRIMARY KEY, binary_object_id integer NOT NULL DEFAULT 0,
  owner_table smallint NOT NULL DEFAULT 0, owner_record integer NOT NULL DEFAULT 0,
  link_comment varchar(1300), link_type smallint NOT NULL DEFAULT 0, rank smallint NOT NULL DEFAULT 0,
  registered integer NOT NULL DEFAULT 0, registered_associate_id integer NOT NULL DEFAULT 0,
  updated integer NOT NULL DEFAULT 0, updated_associate_id integer NOT NULL DEFAULT 0,
  updated_count smallint NOT NULL DEFAULT 0
);
CREATE TABLE category (
  category_id integer PRIMARY KEY, name varchar(1300), rank smallint, tooltip varchar(1300),
  deleted smallint, registered integer NOT NULL DEFAULT 0,
  registered_associate_id integer NOT NULL DEFAULT 0, updated integer NOT NULL DEFAULT 0,
  updated_associate_id integer NOT NULL DEFAULT 0, updated_count smallint NOT NULL DEFAULT 0,
  category_family_id integer
);
CREATE TABLE company (
  company_id integer PRIMARY KEY, version integer NOT NULL DEFAULT 0,
  revision smallint NOT NULL DEFAULT 0, owner_contact_name varchar(1300),
  owner_department_name varchar(1300), owner_contact_id integer NOT NULL DEFAULT 0,
  db_contact_name varchar(1300), db_department_name varchar(1300),
  db_contact_id integer NOT NULL DEFAULT 0, serial_no varchar(1300), extra_info varchar(1300),
  encrypted_check varchar(1300), registered integer NOT NULL DEFAULT 0,
  registered_associate_id integer NOT NULL DEFAULT 0, updated integer NOT NULL DEFAULT 0,
  updated_associate_id integer NOT NULL DEFAULT 0, updated_count smallint NOT NULL DEFAULT 0,
  reserved varchar(1300), reserved2 varchar(1300), key_code varchar(1300)
);
CREATE TABLE conceptualdatabase (
  id integer PRIMARY KEY, name varchar(1300), metaversion integer, metarevision smallint,
  version integer, revision smallint, ctab_checksum integer, checksum integer
);
CREATE TABLE conceptualtable (
  id integer PRIMARY KEY, tablenumber smallint, conceptualdatabase_id integer, name varchar(1300),
  version smallint, vlenstartfieldnumber smallint, sequencefieldnumber smallint, cfld_checksum integer,
  checksum integer
);
CREATE TABLE contact (
  contact_id integer PRIMARY KEY, name varchar(1300), kananame varchar(1300), department varchar(1300),
  number1 varchar(1300), number2 varchar(1300), associate_id integer,
  country_id integer NOT NULL DEFAULT 0, business_idx integer NOT NULL DEFAULT 0,
  category_idx integer NOT NULL DEFAULT 0, xstop smallint, nomailing smallint,
  registered integer NOT NULL DEFAULT 0, registered_associate_id integer NOT NULL DEFAULT 0,
  updated integer NOT NULL DEFAULT 0, updated_associate_id integer NOT NULL DEFAULT 0, text_id integer,
  mother_id integer, userdef_id integer, org_nr varchar(1300), sound_ex varchar(1300), source smallint,
  userdef2_id integer, active_interests smallint, updated_count smallint NOT NULL DEFAULT 0,
  group_id integer, tz_location_id integer, ticket_priority_id integer, deleted smallint,
  support_language_id integer, support_associate_id integer, support_person_id integer,
  dbi_agent_id integer, dbi_key varchar(1300), dbi_last_syncronized integer, dbi_last_modified integer,
  active_erp_links integer, deleted_date integer, time_zone_id integer
);
CREATE TABLE country (
  country_id integer PRIMARY KEY, name varchar(1300), rank smallint, tooltip varchar(1300),
  deleted smallint, english_name varchar(1300), zip_prefix varchar(1300), flagres_id integer,
  address_layout integer NOT NULL DEFAULT 0, address_layout_domestic integer NOT NULL DEFAULT 0,
  address_layout_foreign integer NOT NULL DEFAULT 0, currency_id integer, org_nr_text varchar(1300),
  domain_name varchar(1300), registered integer NOT NULL DEFAULT 0,
  registered_associate_id integer NOT NULL DEFAULT 0, updated integer NOT NULL DEFAULT 0,
  updated_associate_id integer NOT NULL DEFAULT 0, updated_count smallint NOT NULL DEFAULT 0,
  default_lcid integer, dial_in_prefix varchar(1300), dial_out_prefix varchar(1300),
  inter_area_prefix varchar(1300), custom_phone_desc varchar(1300), phone_part_of_na smallint,
  is_built_in smallint, iso_number integer, abbrev3 varchar(1300), abbrev2 varchar(1300),
  tz_location_id integer, phone_prefix varchar(1300), time_offset smallint, time_name varchar(1300),
  default_time_zone integer
);
CREATE TABLE databasemodel (
  databasemodel_id integer PRIMARY KEY, model_version varchar(1300), is_database_unicode smallint,
  model_data bytea
);
CREATE TABLE email (
  email_id integer PRIMARY KEY, contact_id integer, person_id integer, project_id integer,
  reserved_id1 integer, reserved_id2 integer, protocol varchar(1300), type smallint NOT NULL DEFAULT 0,
  description varchar(1300), email_address varchar(1300), rank smallint NOT NULL DEFAULT 0,
  registered integer NOT NULL DEFAULT 0, registered_associate_id integer NOT NULL DEFAULT 0,
  updated integer NOT NULL DEFAULT 0, updated_associate_id integer NOT NULL DEFAULT 0,
  updated_count smallint NOT NULL DEFAULT 0, bounce_count smallint, last_bounce integer,
  last_sent integer, dbi_agent_id integer
);
CREATE TABLE freetextindex (
  freetextindex_id integer PRIMARY KEY, freetextwords_id integer NOT NULL DEFAULT 0,
  table_id smallint NOT NULL DEFAULT 0, record_id integer NOT NULL DEFAULT 0,
  ownertable_id smallint NOT NULL DEFAULT 0, ownerrecord_id integer NOT NULL DEFAULT 0,
  infile smallint NOT NULL DEFAULT 0
);
CREATE TABLE freetextstopwords (
  freetextstopwords_id integer PRIMARY KEY, word varchar(1300)
);
CREATE TABLE freetextwords (
  freetextwords_id integer PRIMARY KEY, word varchar(1300)
);
CREATE TABLE person (
  person_id integer PRIMARY KEY, contact_id integer NOT NULL DEFAULT 0,
  rank smallint NOT NULL DEFAULT 0, lastname varchar(1300), firstname varchar(1300),
  mrmrs varchar(1300), title varchar(1300), text_id integer, position_idx integer,
  year_of_birth smallint, month_of_birth smallint, day_of_birth smallint, phone_present smallint,
  userdef_id integer, registered integer NOT NULL DEFAULT 0,
  registered_associate_id integer NOT NULL DEFAULT 0, updated integer NOT NULL DEFAULT 0,
  updated_associate_id integer NOT NULL DEFAULT 0, person_number varchar(1300),
  kanalname varchar(1300), kanafname varchar(1300), post1 varchar(1300), post2 varchar(1300),
  post3 varchar(1300), usepersonaddress smallint, middle_name varchar(1300), source smallint,
  nomailing smallint, country_id integer NOT NULL DEFAULT 0, userdef2_id integer, retired smallint,
  active_interests smallint, updated_count smallint NOT NULL DEFAULT 0, associate_id integer,
  group_id integer, salutation varchar(1300), department varchar(1300), initials varchar(1300),
  gender smallint, business_idx integer NOT NULL DEFAULT 0, category_idx integer NOT NULL DEFAULT 0,
  tz_location_id integer, sent_info smallint, show_contact_tickets smallint,
  ticket_priority_id integer, support_language_id integer, support_associate_id integer,
  dbi_agent_id integer, dbi_key varchar(1300), dbi_last_syncronized integer, dbi_last_modified integer,
  block_emarketing smallint, active_erp_links integer, deleted_date integer, time_zone_id integer
);
CREATE TABLE phone (
  phone_id integer PRIMARY KEY, owner_id integer NOT NULL DEFAULT 0,
  ptype_idx smallint NOT NULL DEFAULT 0, phone_value varchar(1300), rank smallint,
  description varchar(1300), registered integer NOT NULL DEFAULT 0,
  registered_associate_id integer NOT NULL DEFAULT 0, updated integer NOT NULL DEFAULT 0,
  updated_associate_id integer NOT NULL DEFAULT 0, updated_count smallint NOT NULL DEFAULT 0,
  valid_from integer, valid_to integer, search_phone_number varchar(1300),
  search_phone integer NOT NULL DEFAULT 0, phone_number varchar(1300),
  stripped_phone_number varchar(1300)
);
CREATE TABLE physicaltable (
  id integer PRIMARY KEY, conceptualtable_id integer, physicaldatabase_id integer,
  tablenumber smallint, name varchar(1300), prefix varchar(1300), master smallint,
  datafilextent smallint, indexfilextent smallint, datafilemode smallint, indexfilemode smallint,
  pfld_checksum integer, checksum integer
);
CREATE TABLE project (
  project_id integer PRIMARY KEY, name varchar(1300), project_number varchar(1300),
  type_idx integer NOT NULL DEFAULT 0, status_idx integer, associate_id integer NOT NULL DEFAULT 0,
  text_id integer, registered integer NOT NULL DEFAULT 0,
  registered_associate_id integer NOT NULL DEFAULT 0, updated integer NOT NULL DEFAULT 0,
  updated_associate_id integer NOT NULL DEFAULT 0, userdef_id integer, sound_ex varchar(1300),
  source smallint, userdef2_id integer, postit_text_id integer,
  updated_count smallint NOT NULL DEFAULT 0, group_id integer, tz_location_id integer,
  active_links integer, done smallint, end_date integer, next_milestone_date integer,
  nmd_appointment_id integer, active_erp_links integer, time_zone_id integer
);
CREATE TABLE recurrencerule (
  recurrencerule_id integer PRIMARY KEY, pattern smallint NOT NULL DEFAULT 0,
  sub_pattern smallint NOT NULL DEFAULT 0, weekdays smallint NOT NULL DEFAULT 0,
  start_date integer NOT NULL DEFAULT 0, end_date integer NOT NULL DEFAULT 0,
  cyclic_day smallint NOT NULL DEFAULT 0, cyclic_week smallint NOT NULL DEFAULT 0,
  cyclic_month smallint NOT NULL DEFAULT 0, registered integer NOT NULL DEFAULT 0,
  registered_associate_id integer NOT NULL DEFAULT 0, updated integer NOT NULL DEFAULT 0,
  updated_associate_id integer NOT NULL DEFAULT 0, updated_count smallint NOT NULL DEFAULT 0
);
CREATE TABLE searchcat (
  searchcat_id integer PRIMARY KEY, name varchar(1300), rank smallint, tooltip varchar(1300),
  deleted smallint, registered integer NOT NULL DEFAULT 0,
  registered_associate_id integer NOT NULL DEFAULT 0, updated integer NOT NULL DEFAULT 0,
  updated_associate_id integer NOT NULL DEFAULT 0, updated_count smallint NOT NULL DEFAULT 0
);
CREATE TABLE selection (
  selection_id integer PRIMARY KEY, associate_id integer NOT NULL DEFAULT 0,
  group_idx integer NOT NULL DEFAULT 0, name varchar(1300), text_id integer, postit_text_id integer,
  visibility smallint, seltype smallint, search_cat_id integer, company_unique smallint,
  sound_ex varchar(1300), source smallint, member_count integer, registered integer NOT NULL DEFAULT 0,
  registered_associate_id integer NOT NULL DEFAULT 0, updated integer NOT NULL DEFAULT 0,
  updated_associate_id integer NOT NULL DEFAULT 0, updated_count smallint NOT NULL DEFAULT 0,
  include_person integer, target_table_number smallint NOT NULL DEFAULT 0, done smallint,
  combination_type smallint, left_selection_id integer, right_selection_id integer
);
CREATE TABLE selectionmember (
  selectionmember_id integer PRIMARY KEY, selection_id integer NOT NULL DEFAULT 0,
  contact_id integer NOT NULL DEFAULT 0, person_id integer, target_table_number smallint,
  target_record_id integer
);
CREATE TABLE task (
  task_id integer PRIMARY KEY, name varchar(1300), rank smallint, tooltip varchar(1300),
  deleted smallint, record_type smallint NOT NULL DEFAULT 0, direction smallint, color_index smallint,
  registered integer NOT NULL DEFAULT 0, registered_associate_id integer NOT NULL DEFAULT 0,
  updated integer NOT NULL DEFAULT 0, updated_associate_id integer NOT NULL DEFAULT 0,
  updated_count smallint NOT NULL DEFAULT 0, default_allday_event smallint, default_free_busy smallint,
  default_publish_type smallint, intent_id integer
);
CREATE TABLE text (
  text_id integer PRIMARY KEY, type smallint, owner_id integer, registered integer NOT NULL DEFAULT 0,
  registered_associate_id integer NOT NULL DEFAULT 0, updated integer NOT NULL DEFAULT 0,
  updated_associate_id integer NOT NULL DEFAULT 0, updated_count smallint NOT NULL DEFAULT 0,
  text text, lcid smallint, seqno smallint
);
CREATE TABLE traveltransactionlog (
  traveltransactionlog_id integer PRIMARY KEY, ttime integer NOT NULL DEFAULT 0,
  prev_record_id integer NOT NULL DEFAULT 0, type smallint NOT NULL DEFAULT 0,
  associate_id integer NOT NULL DEFAULT 0, tablenumber smallint NOT NULL DEFAULT 0,
  record_id integer NOT NULL DEFAULT 0, flags smallint, application_id integer
);
CREATE TABLE tzlocation (
  tzlocation_id integer PRIMARY KEY, country_id integer NOT NULL DEFAULT 0,
  location_code varchar(1300), group_name varchar(1300), region_name varchar(1300),
  cities varchar(1300), short_name varchar(1300), description varchar(1300), is_built_in smallint,
  is_active smallint, is_deleted smallint, registered integer NOT NULL DEFAULT 0,
  registered_associate_id integer NOT NULL DEFAULT 0, updated integer NOT NULL DEFAULT 0,
  updated_associate_id integer NOT NULL DEFAULT 0, updated_count smallint NOT NULL DEFAULT 0
);
CREATE TABLE udcontactlarge (
  udcontactlarge_id integer PRIMARY KEY, string41 varchar(1300), string42 varchar(1300),
  string43 varchar(1300), string44 varchar(1300), string45 varchar(1300), string46 varchar(1300),
  string47 varchar(1300), string48 varchar(1300), string49 varchar(1300)
);
CREATE TABLE udcontactsmall (
  udcontactsmall_id integer PRIMARY KEY, long01 integer, long02 integer, long03 integer,
  long04 integer, long05 integer, long06 integer, long07 integer, long08 integer, long09 integer,
  long10 integer, long11 integer, long12 integer, long13 integer, long14 integer, long15 integer,
  long16 integer, long17 integer, long18 integer, long19 integer, long20 integer, long21 integer,
  long22 integer, long23 integer, long24 integer, long25 integer, long26 integer, long27 integer,
  long28 integer, long29 integer, long30 integer, long31 integer, long32 integer, long33 integer,
  long34 integer, long35 integer, long36 integer, long37 integer, long38 integer, long39 integer,
  long40 integer, long41 integer, long42 integer, long43 integer, long44 integer, long45 integer,
  long46 integer, long47 integer, long48 integer, long49 integer, long50 integer, long51 integer,
  long52 integer, long53 integer, long54 integer, long55 integer, long56 integer, long57 integer,
  long58 integer, long59 integer, long60 integer, string01 varchar(1300), string02 varchar(1300),
  string03 varchar(1300), string04 varchar(1300), string05 varchar(1300), string06 varchar(1300),
  string07 varchar(1300), string08 varchar(1300), string09 varchar(1300), string10 varchar(1300),
  string11 varchar(1300), string12 varchar(1300), string13 varchar(1300), string14 varchar(1300),
  string15 varchar(1300), string16 varchar(1300), string17 varchar(1300), string18 varchar(1300),
  string19 varchar(1300), string20 varchar(1300), string21 varchar(1300), string22 varchar(1300),
  string23 varchar(1300), string24 varchar(1300), string25 varchar(1300), string26 varchar(1300),
  string27 varchar(1300), string28 varchar(1300), string29 varchar(1300), string30 varchar(1300),
  string31 varchar(1300), string32 varchar(1300), string33 varchar(1300), string34 varchar(1300),
  string35 varchar(1300), string36 varchar(1300), string37 varchar(1300), string38 varchar(1300),
  string39 varchar(1300), string40 varchar(1300), double01 double precision, double02 double precision,
  double03 double precision, double04 double precision, double05 double precision,
  double06 double precision, double07 double precision, double08 double precision,
  double09 double precision, double10 double precision
);
CREATE TABLE udeffield (
  udeffield_id integer PRIMARY KEY, owner_table_id smallint NOT NULL DEFAULT 0,
  tab_order smallint NOT NULL DEFAULT 0, field_type smallint NOT NULL DEFAULT 0,
  list_table_id smallint, udlist_definition_id integer NOT NULL DEFAULT 0,
  column_id integer NOT NULL DEFAULT 0, text_length smallint, field_default varchar(1300),
  indexed smallint, mandatory smallint NOT NULL DEFAULT 0, read_only smallint, tooltip varchar(1300),
  field_label varchar(1300), label_left smallint, label_top smallint, label_width smallint,
  label_height smallint, field_left smallint, field_top smallint, field_width smallint,
  field_height smallint, version smallint, last_version_id integer, page1_line_no smallint,
  registered integer NOT NULL DEFAULT 0, registered_associate_id integer NOT NULL DEFAULT 0,
  updated integer NOT NULL DEFAULT 0, updated_associate_id integer NOT NULL DEFAULT 0,
  updated_count smallint NOT NULL DEFAULT 0, udef_identity integer, hide_label smallint,
  justification smallint, prog_id varchar(1300), format_mask varchar(1300), short_label varchar(1300)
);
CREATE TABLE udlist (
  udlist_id integer PRIMARY KEY, name varchar(1300), rank smallint, tooltip varchar(1300),
  deleted smallint, udlist_definition_id integer NOT NULL DEFAULT 0,
  registered integer NOT NULL DEFAULT 0, registered_associate_id integer NOT NULL DEFAULT 0,
  updated integer NOT NULL DEFAULT 0, updated_associate_id integer NOT NULL DEFAULT 0,
  updated_count smallint NOT NULL DEFAULT 0
);
CREATE TABLE udlistdefinition (
  udlistdefinition_id integer PRIMARY KEY, name varchar(1300), rank smallint, tooltip varchar(1300),
  deleted smallint, list_table_id smallint NOT NULL DEFAULT 0, registered integer NOT NULL DEFAULT 0,
  registered_associate_id integer NOT NULL DEFAULT 0, updated integer NOT NULL DEFAULT 0,
  updated_associate_id integer NOT NULL DEFAULT 0, updated_count smallint NOT NULL DEFAULT 0,
  required_license varchar(1300)
);
CREATE TABLE udpersonlarge (
  udpersonlarge_id integer PRIMARY KEY, string41 varchar(1300), string42 varchar(1300),
  string43 varchar(1300), string44 varchar(1300), string45 varchar(1300), string46 varchar(1300),
  string47 varchar(1300), string48 varchar(1300), string49 varchar(1300)
);
CREATE TABLE udpersonsmall (
  udpersonsmall_id integer PRIMARY KEY, long01 integer, long02 integer, long03 integer, long04 integer,
  long05 integer, long06 integer, long07 integer, long08 integer, long09 integer, long10 integer,
  long11 integer, long12 integer, long13 integer, long14 integer, long15 integer, long16 integer,
  long17 integer, long18 integer, long19 integer, long20 integer, long21 integer, long22 integer,
  long23 integer, long24 integer, long25 integer, long26 integer, long27 integer, long28 integer,
  long29 integer, long30 integer, long31 integer, long32 integer, long33 integer, long34 integer,
  long35 integer, long36 integer, long37 integer, long38 integer, long39 integer, long40 integer,
  long41 integer, long42 integer, long43 integer, long44 integer, long45 integer, long46 integer,
  long47 integer, long48 integer, long49 integer, long50 integer, long51 integer, long52 integer,
  long53 integer, long54 integer, long55 integer, long56 integer, long57 integer, long58 integer,
  long59 integer, long60 integer, string01 varchar(1300), string02 varchar(1300),
  string03 varchar(1300), string04 varchar(1300), string05 varchar(1300), string06 varchar(1300),
  string07 varchar(1300), string08 varchar(1300), string09 varchar(1300), string10 varchar(1300),
  string11 varchar(1300), string12 varchar(1300), string13 varchar(1300), string14 varchar(1300),
  string15 varchar(1300), string16 varchar(1300), string17 varchar(1300), string18 varchar(1300),
  string19 varchar(1300), string20 varchar(1300), string21 varchar(1300), string22 varchar(1300),
  string23 varchar(1300), string24 varchar(1300), string25 varchar(1300), string26 varchar(1300),
  string27 varchar(1300), string28 varchar(1300), string29 varchar(1300), string30 varchar(1300),
  string31 varchar(1300), string32 varchar(1300), string33 varchar(1300), string34 varchar(1300),
  string35 varchar(1300), string36 varchar(1300), string37 varchar(1300), string38 varchar(1300),
  string39 varchar(1300), string40 varchar(1300), double01 double precision, double02 double precision,
  double03 double precision, double04 double precision, double05 double precision,
  double06 double precision, double07 double precision, double08 double precision,
  double09 double precision, double10 double precision
);
CREATE TABLE udsalelarge (
  udsalelarge_id integer PRIMARY KEY, string41 varchar(1300), string42 varchar(1300),
  string43 varchar(1300), string44 varchar(1300), string45 varchar(1300), string46 varchar(1300),
  string47 varchar(1300), string48 varchar(1300), string49 varchar(1300)
);
CREATE TABLE udsalesmall (
  udsalesmall_id integer PRIMARY KEY, long01 integer, long02 integer, long03 integer, long04 integer,
  long05 integer, long06 integer, long07 integer, long08 integer, long09 integer, long10 integer,
  long11 integer, long12 integer, long13 integer, long14 integer, long15 integer, long16 integer,
  long17 integer, long18 integer, long19 integer, long20 integer, long21 integer, long22 integer,
  long23 integer, long24 integer, long25 integer, long26 integer, long27 integer, long28 integer,
  long29 integer, long30 integer, long31 integer, long32 integer, long33 integer, long34 integer,
  long35 integer, long36 integer, long37 integer, long38 integer, long39 integer, long40 integer,
  long41 integer, long42 integer, long43 integer, long44 integer, long45 integer, long46 integer,
  long47 integer, long48 integer, long49 integer, long50 integer, long51 integer, long52 integer,
  long53 integer, long54 integer, long55 integer, long56 integer, long57 integer, long58 integer,
  long59 integer, long60 integer, string01 varchar(1300), string02 varchar(1300),
  string03 varchar(1300), string04 varchar(1300), string05 varchar(1300), string06 varchar(1300),
  string07 varchar(1300), string08 varchar(1300), string09 varchar(1300), string10 varchar(1300),
  string11 varchar(1300), string12 varchar(1300), string13 varchar(1300), string14 varchar(1300),
  string15 varchar(1300), string16 varchar(1300), string17 varchar(1300), string18 varchar(1300),
  string19 varchar(1300), string20 varchar(1300), string21 varchar(1300), string22 varchar(1300),
  string23 varchar(1300), string24 varchar(1300), string25 varchar(1300), string26 varchar(1300),
  string27 varchar(1300), string28 varchar(1300), string29 varchar(1300), string30 varchar(1300),
  string31 varchar(1300), string32 varchar(1300), string33 varchar(1300), string34 varchar(1300),
  string35 varchar(1300), string36 varchar(1300), string37 varchar(1300), string38 varchar(1300),
  string39 varchar(1300), string40 varchar(1300), double01 double precision, double02 double precision,
  double03 double precision, double04 double precision, double05 double precision,
  double06 double precision, double07 double precision, double08 double precision,
  double09 double precision, double10 double precision
);
CREATE TABLE udtemplarge (
  udtemplarge_id integer PRIMARY KEY, string41 varchar(1300), string42 varchar(1300),
  string43 varchar(1300), string44 varchar(1300), string45 varchar(1300), string46 varchar(1300),
  string47 varchar(1300), string48 varchar(1300), string49 varchar(1300)
);
CREATE TABLE udtempsmall (
  udtempsmall_id integer PRIMARY KEY, long01 integer, long02 integer, long03 integer, long04 integer,
  long05 integer, long06 integer, long07 integer, long08 integer, long09 integer, long10 integer,
  long11 integer, long12 integer, long13 integer, long14 integer, long15 integer, long16 integer,
  long17 integer, long18 integer, long19 integer, long20 integer, long21 integer, long22 integer,
  long23 integer, long24 integer, long25 integer, long26 integer, long27 integer, long28 integer,
  long29 integer, long30 integer, long31 integer, long32 integer, long33 integer, long34 integer,
  long35 integer, long36 integer, long37 integer, long38 integer, long39 integer, long40 integer,
  long41 integer, long42 integer, long43 integer, long44 integer, long45 integer, long46 integer,
  long47 integer, long48 integer, long49 integer, long50 integer, long51 integer, long52 integer,
  long53 integer, long54 integer, long55 integer, long56 integer, long57 integer, long58 integer,
  long59 integer, long60 integer, string01 varchar(1300), string02 varchar(1300),
  string03 varchar(1300), string04 varchar(1300), string05 varchar(1300), string06 varchar(1300),
  string07 varchar(1300), string08 varchar(1300), string09 varchar(1300), string10 varchar(1300),
  string11 varchar(1300), string12 varchar(1300), string13 varchar(1300), string14 varchar(1300),
  string15 varchar(1300), string16 varchar(1300), string17 varchar(1300), string18 varchar(1300),
  string19 varchar(1300), string20 varchar(1300), string21 varchar(1300), string22 varchar(1300),
  string23 varchar(1300), string24 varchar(1300), string25 varchar(1300), string26 varchar(1300),
  string27 varchar(1300), string28 varchar(1300), string29 varchar(1300), string30 varchar(1300),
  string31 varchar(1300), string32 varchar(1300), string33 varchar(1300), string34 varchar(1300),
  string35 varchar(1300), string36 varchar(1300), string37 varchar(1300), string38 varchar(1300),
  string39 varchar(1300), string40 varchar(1300), double01 double precision, double02 double precision,
  double03 double precision, double04 double precision, double05 double precision,
  double06 double precision, double07 double precision, double08 double precision,
  double09 double precision, double10 double precision
);
CREATE TABLE url (
  url_id integer PRIMARY KEY, contact_id integer, person_id integer, project_id integer,
  reserved_id1 integer, reserved_id2 integer, type smallint NOT NULL DEFAULT 0,
  description varchar(1300), url_address varchar(1300), rank smallint NOT NULL DEFAULT 0,
  registered integer NOT NULL DEFAULT 0, registered_associate_id integer NOT NULL DEFAULT 0,
  updated integer NOT NULL DEFAULT 0, updated_associate_id integer NOT NULL DEFAULT 0,
  updated_count smallint NOT NULL DEFAULT 0, url_address1 varchar(1300), url_address2 varchar(1300)
);
CREATE TABLE usergroup (
  usergroup_id integer PRIMARY KEY, name varchar(1300), rank smallint, tooltip varchar(1300),
  deleted smallint, type smallint, registered integer NOT NULL DEFAULT 0,
  registered_associate_id integer NOT NULL DEFAULT 0, updated integer NOT NULL DEFAULT 0,
  updated_associate_id integer NOT NULL DEFAULT 0, updated_count smallint NOT NULL DEFAULT 0
);
CREATE TABLE userpreference (
  userpreference_id integer PRIMARY KEY, deflevel smallint NOT NULL DEFAULT 0,
  maxlevel smallint NOT NULL DEFAULT 0, owner_id integer NOT NULL DEFAULT 0, prefsection varchar(1300),
  prefkey varchar(1300), prefvalue varchar(1300), registered integer NOT NULL DEFAULT 0,
  registered_associate_id integer NOT NULL DEFAULT 0, updated integer NOT NULL DEFAULT 0,
  updated_associate_id integer NOT NULL DEFAULT 0, updated_count smallint NOT NULL DEFAULT 0
);
CREATE TABLE visiblefor (
  visiblefor_id integer PRIMARY KEY, table_id smallint NOT NULL DEFAULT 0,
  record_id integer NOT NULL DEFAULT 0, for_all integer NOT NULL DEFAULT 0,
  for_group_id integer NOT NULL DEFAULT 0, for_assoc_id integer NOT NULL DEFAULT 0,
  encrypted_check varchar(1300), appointment_id integer, sale_id integer, sale_hist_id integer,
  selection_id integer, registered integer NOT NULL DEFAULT 0,
  registered_associate_id integer NOT NULL DEFAULT 0, updated integer NOT NULL DEFAULT 0,
  updated_associate_id integer NOT NULL DEFAULT 0, updated_count smallint NOT NULL DEFAULT 0
);
CREATE TABLE sequence (tablenumber integer PRIMARY KEY, last_id integer NOT NULL DEFAULT 0);
INSERT INTO physicaltable (id, tablenumber, name) VALUES
  (1, 1, 'address'),
  (9, 9, 'appointment'),
  (2, 2, 'associate'),
  (3, 3, 'binaryobject'),
  (4, 4, 'binaryobjectlink'),
  (5, 5, 'category'),
  (6, 6, 'company'),
  (7, 7, 'conceptualdatabase'),
  (8, 8, 'conceptualtable'),
  (10, 10, 'contact'),
  (11, 11, 'country'),
  (12, 12, 'databasemodel'),
  (13, 13, 'email'),
  (14, 14, 'freetextindex'),
  (15, 15, 'freetextstopwords'),
  (16, 16, 'freetextwords'),
  (17, 17, 'person'),
  (18, 18, 'phone'),
  (19, 19, 'physicaltable'),
  (20, 20, 'project'),
  (21, 21, 'recurrencerule'),
  (22, 22, 'searchcat'),
  (23, 23, 'selection'),
  (24, 24, 'selectionmember'),
  (25, 25, 'task'),
  (26, 26, 'text'),
  (27, 27, 'traveltransactionlog'),
  (28, 28, 'tzlocation'),
  (29, 29, 'udcontactlarge'),
  (30, 30, 'udcontactsmall'),
  (31, 31, 'udeffield'),
  (32, 32, 'udlist'),
  (33, 33, 'udlistdefinition'),
  (34, 34, 'udpersonlarge'),
  (35, 35, 'udpersonsmall'),
  (36, 36, 'udsalelarge'),
  (37, 37, 'udsalesmall'),
  (38, 38, 'udtemplarge'),
  (39, 39, 'udtempsmall'),
  (40, 40, 'url'),
  (41, 41, 'usergroup'),
  (42, 42, 'userpreference'),
  (43, 43, 'visiblefor');
INSERT INTO sequence (tablenumber, last_id) SELECT tablenumber, 0 FROM physicaltable;
INSERT INTO databasemodel (databasemodel_id, model_version, is_database_unicode) VALUES (1, '8.1', 1);
