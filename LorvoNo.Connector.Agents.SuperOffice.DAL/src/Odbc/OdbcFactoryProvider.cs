/*
 * Creates and exposes one ODBC factory per table of the data model, 45 in all. Each factory is
 * constructed with this provider so it can call back into it; the email and stopword factories use
 * that to request table numbers. Both constructors first create the factories and hand them to
 * PreInitializeFactories, and only then call Initialize with a file name or stream, so every
 * factory field is set before configuration is loaded. The properties expose the fields through
 * their factory interfaces, and GetFactories yields the same instances in the order they were
 * built.
 */
using CalbeNia.DAL.Interface;
using CalbeNia.DAL.Odbc;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Factories;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Odbc
{
    public class OdbcFactoryProvider : OdbcFactoryProviderBase, IFactoryProvider
    {
        #region Fields

        /// <summary>
        /// One private field per table. Each is assigned only in InitializeFactories, which both
        /// constructors call, so after construction every field holds a non-null instance that is
        /// never replaced.
        /// </summary>
        private OdbcAddressFactory address;
        private OdbcAppointmentFactory appointment;
        private OdbcAssociateFactory associate;
        private OdbcCategoryFactory category;
        private OdbcContactFactory contact;
        private OdbcCountryFactory country;
        private OdbcEmailFactory email;
        private OdbcPersonFactory person;
        private OdbcPhoneFactory phone;
        private OdbcProjectFactory project;
        private OdbcTaskFactory task;
        private OdbcTextFactory text;
        private OdbcUdeffieldFactory udeffield;
        private OdbcUdlistFactory udlist;
        private OdbcUrlFactory url;
        private OdbcVisibleforFactory visiblefor;
        private OdbcSelectionFactory selection;
        private OdbcSelectionmemberFactory selectionmember;
        private OdbcUserpreferenceFactory userpreference;
        private OdbcUdcontactlargeFactory udcontactlarge;
        private OdbcUdcontactsmallFactory udcontactsmall;
        private OdbcUdpersonlargeFactory udpersonlarge;
        private OdbcUdpersonsmallFactory udpersonsmall;
        private OdbcUdsalelargeFactory udsalelarge;
        private OdbcUdsalesmallFactory udsalesmall;
        private OdbcUdtemplargeFactory udtemplarge;
        private OdbcUdtempsmallFactory udtempsmall;
        private OdbcUdlistdefinitionFactory udlistdefinition;
        private OdbcSearchcatFactory searchcat;
        private OdbcSyncselectionFactory syncselection;
        private OdbcSyncsocontactFactory syncsocontact;
        private OdbcSyncusersFactory syncusers;
        private OdbcTraveltransactionlogFactory traveltransactionlog;
        private OdbcSyncsoappFactory syncsoapp;
        private OdbcSyncsotaskFactory syncsotask;
        private OdbcFreetextindexFactory freetextindex;
        private OdbcFreetextstopwordsFactory freetextstopwords;
        private OdbcFreetextwordsFactory freetextwords;
        private OdbcRecurrenceruleFactory recurrencerule;
        private OdbcUsergroupFactory usergroup;
        private OdbcBinaryobjectFactory binaryobject;
        private OdbcBinaryobjectlinkFactory binaryobjectlink;
        private OdbcCompanyFactory company;
        private OdbcTzlocationFactory tzlocation;
        private OdbcDatabasemodelFactory databasemodel;

        #endregion

        #region Properties

        /// <summary>
        /// The properties below are read-only and return the stored fields typed as factory
        /// interfaces rather than the concrete ODBC classes. Repeated reads therefore return the
        /// same factory instance.
        /// </summary>
        public IAddressFactory Address
        {
            get { return address; }
        }
        public IAppointmentFactory Appointment
        {
            get { return appointment; }
        }
        public IAssociateFactory Associate
        {
            get { return associate; }
        }
        public ICategoryFactory Category
        {
            get { return category; }
        }
        public IContactFactory Contact
        {
            get { return contact; }
        }
        public ICountryFactory Country
        {
            get { return country; }
        }
        /// <summary>
        /// Returns the OdbcEmailFactory built in InitializeFactories. Its RequestPrimaryKey calls
        /// back into this provider for the email table number.
        /// </summary>
        public IEmailFactory Email
        {
            get { return email; }
        }
        public IPersonFactory Person
        {
            get { return person; }
        }
        public IPhoneFactory Phone
        {
            get { return phone; }
        }
        public IProjectFactory Project
        {
            get { return project; }
        }
        public ITaskFactory Task
        {
            get { return task; }
        }
        public ITextFactory Text
        {
            get { return text; }
        }
        public IUdeffieldFactory Udeffield
        {
            get { return udeffield; }
        }
        public IUdlistFactory Udlist
        {
            get { return udlist; }
        }
        public IUrlFactory Url
        {
            get { return url; }
        }
        public IVisibleforFactory Visiblefor
        {
            get { return visiblefor; }
        }
        public ISelectionFactory Selection
        {
            get { return selection; }
        }
        public ISelectionmemberFactory Selectionmember
        {
            get { return selectionmember; }
        }
        public IUserpreferenceFactory Userpreference
        {
            get { return userpreference; }
        }
        public IUdcontactlargeFactory Udcontactlarge
        {
            get { return udcontactlarge; }
        }
        public IUdcontactsmallFactory Udcontactsmall
        {
            get { return udcontactsmall; }
        }
        public IUdpersonlargeFactory Udpersonlarge
        {
            get { return udpersonlarge; }
        }
        public IUdpersonsmallFactory Udpersonsmall
        {
            get { return udpersonsmall; }
        }
        public IUdsalelargeFactory Udsalelarge
        {
            get { return udsalelarge; }
        }
        public IUdsalesmallFactory Udsalesmall
        {
            get { return udsalesmall; }
        }
        public IUdtemplargeFactory Udtemplarge
        {
            get { return udtemplarge; }
        }
        public IUdtempsmallFactory Udtempsmall
        {
            get { return udtempsmall; }
        }
        public IUdlistdefinitionFactory Udlistdefinition
        {
            get { return udlistdefinition; }
        }
        public ISearchcatFactory Searchcat
        {
            get { return searchcat; }
        }
        public ISyncselectionFactory Syncselection
        {
            get { return syncselection; }
        }
        public ISyncsocontactFactory Syncsocontact
        {
            get { return syncsocontact; }
        }
        public ISyncusersFactory Syncusers
        {
            get { return syncusers; }
        }
        public ITraveltransactionlogFactory Traveltransactionlog
        {
            get { return traveltransactionlog; }
        }
        public ISyncsoappFactory Syncsoapp
        {
            get { return syncsoapp; }
        }
        public ISyncsotaskFactory Syncsotask
        {
            get { return syncsotask; }
        }
        /// <summary>
        /// Returns the factory whose delete methods remove freetextindex rows by table and record
        /// id, or by owner table and owner record id.
        /// </summary>
        public IFreetextindexFactory Freetextindex
        {
            get { return freetextindex; }
        }
        /// <summary>
        /// Returns the stopword factory. Like the email factory, it gets new keys from a sequence
        /// after asking this provider for its table number.
        /// </summary>
        public IFreetextstopwordsFactory Freetextstopwords
        {
            get { return freetextstopwords; }
        }
        public IFreetextwordsFactory Freetextwords
        {
            get { return freetextwords; }
        }
        public IRecurrenceruleFactory Recurrencerule
        {
            get { return recurrencerule; }
        }
        public IUsergroupFactory Usergroup
        {
            get { return usergroup; }
        }
        public IBinaryobjectFactory Binaryobject
        {
            get { return binaryobject; }
        }
        public IBinaryobjectlinkFactory Binaryobjectlink
        {
            get { return binaryobjectlink; }
        }
        public ICompanyFactory Company
        {
            get { return company; }
        }
        public ITzlocationFactory Tzlocation
        {
            get { return tzlocation; }
        }
        public IDatabasemodelFactory Databasemodel
        {
            get { return databasemodel; }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// InitializeFactories runs before Initialize, so the factory fields already exist when the
        /// configuration named by the file is loaded.
        /// </summary>
        public OdbcFactoryProvider(string filename) : base()
        {
            InitializeFactories();
            Initialize(filename);
        }
        /// <summary>
        /// Same order as the file-name constructor, with the configuration read from an already
        /// open StreamReader.
        /// </summary>
        public OdbcFactoryProvider(StreamReader stream) : base()
        {
            InitializeFactories();
            Initialize(stream);
        }
        /// <summary>
        /// Adding a table means touching five places in this class: the field, the property, the
        /// construction here, the PreInitializeFactories argument list and GetFactories. A factory
        /// left out of one of them is missing only from that path.
        /// </summary>
        private void InitializeFactories()
        {
            // Every factory receives this provider. The email, freetextindex and freetextstopwords
            // constructors only set their table settings and store the provider without calling
            // it, so building them before Initialize runs is not a problem for them.
            address = new OdbcAddressFactory(this);
            appointment = new OdbcAppointmentFactory(this);
            associate = new OdbcAssociateFactory(this);
            category = new OdbcCategoryFactory(this);
            contact = new OdbcContactFactory(this);
            country = new OdbcCountryFactory(this);
            email = new OdbcEmailFactory(this);
            person = new OdbcPersonFactory(this);
            phone = new OdbcPhoneFactory(this);
            project = new OdbcProjectFactory(this);
            task = new OdbcTaskFactory(this);
            text = new OdbcTextFactory(this);
            udeffield = new OdbcUdeffieldFactory(this);
            udlist = new OdbcUdlistFactory(this);
            url = new OdbcUrlFactory(this);
            visiblefor = new OdbcVisibleforFactory(this);
            selection = new OdbcSelectionFactory(this);
            selectionmember = new OdbcSelectionmemberFactory(this);
            userpreference = new OdbcUserpreferenceFactory(this);
            udcontactlarge = new OdbcUdcontactlargeFactory(this);
            udcontactsmall = new OdbcUdcontactsmallFactory(this);
            udpersonlarge = new OdbcUdpersonlargeFactory(this);
            udpersonsmall = new OdbcUdpersonsmallFactory(this);
            udsalelarge = new OdbcUdsalelargeFactory(this);
            udsalesmall = new OdbcUdsalesmallFactory(this);
            udtemplarge = new OdbcUdtemplargeFactory(this);
            udtempsmall = new OdbcUdtempsmallFactory(this);
            udlistdefinition = new OdbcUdlistdefinitionFactory(this);
            searchcat = new OdbcSearchcatFactory(this);
            syncselection = new OdbcSyncselectionFactory(this);
            syncsocontact = new OdbcSyncsocontactFactory(this);
            syncusers = new OdbcSyncusersFactory(this);
            traveltransactionlog = new OdbcTraveltransactionlogFactory(this);
            syncsoapp = new OdbcSyncsoappFactory(this);
            syncsotask = new OdbcSyncsotaskFactory(this);
            freetextindex = new OdbcFreetextindexFactory(this);
            freetextstopwords = new OdbcFreetextstopwordsFactory(this);
            freetextwords = new OdbcFreetextwordsFactory(this);
            recurrencerule = new OdbcRecurrenceruleFactory(this);
            usergroup = new OdbcUsergroupFactory(this);
            binaryobject = new OdbcBinaryobjectFactory(this);
            binaryobjectlink = new OdbcBinaryobjectlinkFactory(this);
            company = new OdbcCompanyFactory(this);
            tzlocation = new OdbcTzlocationFactory(this);
            // Last factory created. Keeping this order the same in the argument list below and in
            // GetFactories keeps the three sequences aligned and easy to compare.
            databasemodel = new OdbcDatabasemodelFactory(this);

            // Passes all 45 new instances in field order, and this happens before either
            // constructor calls Initialize.
            PreInitializeFactories(address
            , appointment
            , associate
            , category
            , contact
            , country
            , email
            , person
            , phone
            , project
            , task
            , text
            , udeffield
            , udlist
            , url
            , visiblefor
            , selection
            , selectionmember
            , userpreference
            , udcontactlarge
            , udcontactsmall
            , udpersonlarge
            , udpersonsmall
            , udsalelarge
            , udsalesmall
            , udtemplarge
            , udtempsmall
            , udlistdefinition
            , searchcat
            , syncselection
            , syncsocontact
            , syncusers
            , traveltransactionlog
            , syncsoapp
            , syncsotask
            , freetextindex
            , freetextstopwords
            , freetextwords
            , recurrencerule
            , usergroup
            , binaryobject
            , binaryobjectlink
            , company
            , tzlocation
            , databasemodel
            );

        }
        #endregion

        #region Methods

        /// <summary>
        /// Iterator over the same 45 instances in construction order. The fields never change after
        /// construction, so every enumeration returns the same objects in the same order, and
        /// nothing runs until the sequence is enumerated.
        /// </summary>
        public override IEnumerable<IFactory> GetFactories()
        {
            yield return address;
            yield return appointment;
            yield return associate;
            yield return category;
            yield return contact;
            yield return country;
            yield return email;
            yield return person;
            yield return phone;
            yield return project;
            yield return task;
            yield return text;
            yield return udeffield;
            yield return udlist;
            yield return url;
            yield return visiblefor;
            yield return selection;
            yield return selectionmember;
            yield return userpreference;
            yield return udcontactlarge;
            yield return udcontactsmall;
            yield return udpersonlarge;
            yield return udpersonsmall;
            yield return udsalelarge;
            yield return udsalesmall;
            yield return udtemplarge;
            yield return udtempsmall;
            yield return udlistdefinition;
            yield return searchcat;
            yield return syncselection;
            yield return syncsocontact;
            yield return syncusers;
            yield return traveltransactionlog;
            yield return syncsoapp;
            yield return syncsotask;
            yield return freetextindex;
            yield return freetextstopwords;
            yield return freetextwords;
            yield return recurrencerule;
            yield return usergroup;
            yield return binaryobject;
            yield return binaryobjectlink;
            yield return company;
            yield return tzlocation;
            yield return databasemodel;
        }
        #endregion
    }
}
