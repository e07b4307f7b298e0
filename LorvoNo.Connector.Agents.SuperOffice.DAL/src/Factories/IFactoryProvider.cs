/*
 * Groups one read-only typed factory accessor per table type into a single provider that extends
 * IFactoryProviderCommon, so callers reach each table's operations through one object rather than
 * creating factories themselves. Which instance backs each property is decided by the implementing
 * class, not by callers.
 */
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Factories
{
	#region interfaces
	// database factory provider interface
	public interface IFactoryProvider : IFactoryProviderCommon
	{
		/// <summary>
		/// Each of the 45 accessors returns an interface type, so a provider can hand out any
		/// implementation without callers changing. Adding a table here forces every class
		/// implementing IFactoryProvider to supply the new property, or it will not compile.
		/// </summary>
		IAddressFactory Address { get; }
		IAppointmentFactory Appointment { get; }
		IAssociateFactory Associate { get; }
		ICategoryFactory Category { get; }
		IContactFactory Contact { get; }
		ICountryFactory Country { get; }
		IEmailFactory Email { get; }
		IPersonFactory Person { get; }
		IPhoneFactory Phone { get; }
		IProjectFactory Project { get; }
		ITaskFactory Task { get; }
		ITextFactory Text { get; }
		IUdeffieldFactory Udeffield { get; }
		IUdlistFactory Udlist { get; }
		IUrlFactory Url { get; }
		IVisibleforFactory Visiblefor { get; }
		ISelectionFactory Selection { get; }
		ISelectionmemberFactory Selectionmember { get; }
		IUserpreferenceFactory Userpreference { get; }
		IUdcontactlargeFactory Udcontactlarge { get; }
		IUdcontactsmallFactory Udcontactsmall { get; }
		IUdpersonlargeFactory Udpersonlarge { get; }
		IUdpersonsmallFactory Udpersonsmall { get; }
		IUdsalelargeFactory Udsalelarge { get; }
		IUdsalesmallFactory Udsalesmall { get; }
		IUdtemplargeFactory Udtemplarge { get; }
		IUdtempsmallFactory Udtempsmall { get; }
		IUdlistdefinitionFactory Udlistdefinition { get; }
		ISearchcatFactory Searchcat { get; }
		ISyncselectionFactory Syncselection { get; }
		ISyncsocontactFactory Syncsocontact { get; }
		ISyncusersFactory Syncusers { get; }
		ITraveltransactionlogFactory Traveltransactionlog { get; }
		ISyncsoappFactory Syncsoapp { get; }
		ISyncsotaskFactory Syncsotask { get; }
		IFreetextindexFactory Freetextindex { get; }
		IFreetextstopwordsFactory Freetextstopwords { get; }
		IFreetextwordsFactory Freetextwords { get; }
		IRecurrenceruleFactory Recurrencerule { get; }
		IUsergroupFactory Usergroup { get; }
		IBinaryobjectFactory Binaryobject { get; }
		IBinaryobjectlinkFactory Binaryobjectlink { get; }
		ICompanyFactory Company { get; }
		ITzlocationFactory Tzlocation { get; }
		IDatabasemodelFactory Databasemodel { get; }
	}
	#endregion
}
