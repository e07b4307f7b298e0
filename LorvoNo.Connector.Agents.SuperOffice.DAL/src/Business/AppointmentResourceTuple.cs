/*
 * Carries an appointment's id, mother id, type and status together with a Name string, exposing
 * each base field as a plain get/set property. GetDefault zeros the numbers and sets Name to
 * string.Empty, so MotherId, Type and Status, though nullable, are 0 rather than null on a default
 * instance.
 */
using System;

namespace  LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
public class AppointmentResourceTuple : TransferObjects.AppointmentResourceTupleTransferObject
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

    public short? Type
    {
        get
        {
            return type;
        }
        set
        {
            type = value;
        }
    }

    public short? Status
    {
        get
        {
            return status;
        }
        set
        {
            status = value;
        }
    }

    /// <summary>
    /// The setter stores null as given; only GetDefault guarantees a non-null Name.
    /// </summary>
    public string Name
    {
        get
        {
            return name;
        }
        set
        {
            name = value;
        }
    }

public static new AppointmentResourceTuple GetDefault()
{
return new AppointmentResourceTuple
{
appointmentId = 0,
motherId = 0,
type = 0,
status = 0,
name = string.Empty,
};
}
}
}
