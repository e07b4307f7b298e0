/*
 * Exposes four appointment fields from its base transfer object as read/write properties with no
 * logic of their own. GetDefault sets all four to 0, including the nullable Type and DoBy, so
 * neither of them is null on a default instance and HasValue reports true.
 */
using System;

namespace  LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
public class AppointmentNewTasksTuple : TransferObjects.AppointmentNewTasksTupleTransferObject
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

public static new AppointmentNewTasksTuple GetDefault()
{
return new AppointmentNewTasksTuple
{
appointmentId = 0,
type = 0,
associateId = 0,
doBy = 0,
};
}
}
}
