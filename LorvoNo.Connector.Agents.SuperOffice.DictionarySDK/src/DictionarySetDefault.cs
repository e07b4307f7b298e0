/*
 * Builds, once per process, the fixed set of five table definitions that GetDefault hands out. The
 * private constructor registers each table name with its field array in one DictionarySet. The
 * static readonly instance runs that constructor when the class is initialized. Every GetDefault
 * call returns that same set object, so a change one caller makes to it is seen by all later
 * callers.
 */
using System;

namespace LorvoNo.Connector.Agents.SuperOffice.DictionarySDK
{
    public class DictionarySetDefault
    {
        /// <summary>
        /// The one set built by the constructor. Nothing in this class assigns it anywhere else.
        /// </summary>
        DictionarySet set;

        /// <summary>
        /// Private, so the static instance below is the only object of this class.
        /// </summary>
        private DictionarySetDefault()
        {
            this.set = new DictionarySet();
            // Twenty-six fields: three Strings (the two userstore columns and emailaddress) and
            // twenty-three Integers. Among the Integers are three columns that end in _hi/_lo
            // pairs. Every Integer is declared with length 4, which CreateTable passes on
            // unchanged.
            set.RegisterTable("syncusers", new DictionaryField[]{
                DictionaryField.Create("associate_id",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("userstore_id",DictionaryFieldType.String, 254),
                DictionaryField.Create("userstore_name",DictionaryFieldType.String, 254),
                DictionaryField.Create("emailaddress",DictionaryFieldType.String, 254),
                DictionaryField.Create("rank",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("ls_so_app_insert",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("ls_so_app_update",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("ls_so_app_moved",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("ls_so_app_delete",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("ls_ext_app_update_hi",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("ls_ext_app_update_lo",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("ls_so_task_insert",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("ls_so_task_update",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("ls_so_task_moved",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("ls_so_task_delete",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("ls_ext_task_update_hi",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("ls_ext_task_update_lo",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("ls_so_contacts",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("ls_ext_contacts_update_hi",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("ls_ext_contacts_update_lo",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("ls_so_person",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("ls_so_sel_contacts",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("ls_so_sel_person",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("opt_calendar",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("opt_task",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("opt_contact",DictionaryFieldType.Integer, 4)});
            // Nine fields: five Integer ids, then four Strings. The four Strings are the external
            // id and instance id and the external and internal hash.
            set.RegisterTable("syncselection", new DictionaryField[] { 
                DictionaryField.Create("selectionmember_id",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("selection_id",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("contact_id",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("person_id",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("associate_id",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("external_id",DictionaryFieldType.String, 254),
                DictionaryField.Create("external_instance_id",DictionaryFieldType.String, 254),
                DictionaryField.Create("external_hash",DictionaryFieldType.String, 254),
                DictionaryField.Create("internal_hash",DictionaryFieldType.String, 254)});
            // Sixteen fields, four of them Strings. The last_modification_time value is held as an
            // Integer _hi/_lo pair. The Strings' declared 254 matches what CreateTable uses
            // outside seven mode, and seven mode widens them to 1300.
            set.RegisterTable("syncsoapp", new DictionaryField[]{
                DictionaryField.Create("associate_id",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("so_associate_id",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("appointment_id",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("contact_id",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("person_id",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("external_id",DictionaryFieldType.String, 254),
                DictionaryField.Create("external_instance_id",DictionaryFieldType.String, 254),
                DictionaryField.Create("do_by",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("original_do_by",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("last_modification_time_hi",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("last_modification_time_lo",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("type",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("recurring",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("updateddate",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("external_hash",DictionaryFieldType.String, 254),
                DictionaryField.Create("internal_hash",DictionaryFieldType.String, 254)});
            // Eleven fields. This table puts the external id pair first and adds separate update
            // counters for contact and person. It shares the _hi/_lo time pair and the two hash
            // Strings with the other sync tables.
            set.RegisterTable("syncsocontact", new DictionaryField[]{
                DictionaryField.Create("external_id",DictionaryFieldType.String, 254),
                DictionaryField.Create("external_instance_id",DictionaryFieldType.String, 254),
                DictionaryField.Create("contact_id",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("person_id",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("associate_id",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("contact_updatedCount",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("person_updatedCount",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("last_modification_time_hi",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("last_modification_time_lo",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("external_hash",DictionaryFieldType.String, 254),
                DictionaryField.Create("internal_hash",DictionaryFieldType.String, 254)});
            // Fourteen fields: the same columns as syncsoapp without original_do_by and type. The
            // listed order is the order in which CreateTable creates the columns.
            set.RegisterTable("syncsotask", new DictionaryField[]{
                DictionaryField.Create("associate_id",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("so_associate_id",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("appointment_id",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("contact_id",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("person_id",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("do_by",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("external_id",DictionaryFieldType.String, 254),
                DictionaryField.Create("external_instance_id",DictionaryFieldType.String, 254),
                DictionaryField.Create("last_modification_time_hi",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("last_modification_time_lo",DictionaryFieldType.Integer, 4),                
                DictionaryField.Create("recurring",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("updateddate",DictionaryFieldType.Integer, 4),
                DictionaryField.Create("external_hash",DictionaryFieldType.String, 254),
                DictionaryField.Create("internal_hash",DictionaryFieldType.String, 254)});
        }

        /// <summary>
        /// Does no creation of its own: the static initializer has already built the set before
        /// this method can run.
        /// </summary>
        public static DictionarySet GetDefault()
        {
            return DictionarySetDefault.instance.set;
        }

        /// <summary>
        /// Initialized with the class, so the registrations run at most once. An exception in the
        /// constructor would surface as a TypeInitializationException when the class is first used.
        /// </summary>
        private static readonly DictionarySetDefault instance = new DictionarySetDefault();
    }
}
