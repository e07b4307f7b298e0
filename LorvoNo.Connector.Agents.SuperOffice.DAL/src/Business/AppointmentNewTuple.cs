/*
 * Holds the same four properties, with the same types, as AppointmentNewTasksTuple. Neither class
 * derives from the other, so values move between them only by copying each property. GetDefault
 * zeros all four, the nullable Type and DoBy included, so a default instance holds no nulls.
 */
using System;

namespace  LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
public class AppointmentNewTuple : TransferObjects.AppointmentNewTupleTransferObject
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

    public int AssociateId
    {
        get
        {
            return associateId;
        }
        set
        {
            associateId = value;
        }
    }

    public int? DoBy
    {
        get
        {
            return doBy;
        }
        set
        {
            doBy = value;
        }
    }

public static new AppointmentNewTuple GetDefault()
{
return new AppointmentNewTuple
{
appointmentId = 0,
type = 0,
associateId = 0,
doBy = 0,
};
}
}
}
