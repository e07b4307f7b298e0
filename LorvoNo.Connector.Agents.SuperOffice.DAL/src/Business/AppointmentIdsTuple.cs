/*
 * Pairs an appointment id with a nullable mother id through properties that read and write the
 * base fields; GetDefault sets both to 0, so MotherId is not null on a default instance.
 */
namespace  LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
public class AppointmentIdsTuple : TransferObjects.AppointmentIdsTupleTransferObject
{
    public int AppointmentId
    {
        get
        {
            return appointmentId;
        }
        set
        {
            appointmentId = value;
        }
    }

    public int? MotherId
    {
        get
        {
            return motherId;
        }
        set
        {
            motherId = value;
        }
    }

public static new AppointmentIdsTuple GetDefault()
{
return new AppointmentIdsTuple
{
appointmentId = 0,
motherId = 0,
};
}
}
}
