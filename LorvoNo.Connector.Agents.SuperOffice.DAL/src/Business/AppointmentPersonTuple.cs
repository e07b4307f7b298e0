/*
 * Combines appointment ids, type and status with a person's name parts and the person and contact
 * ids in one flat object, each exposed as a property that reads and writes the matching base
 * field. GetDefault gives 0 for every number and string.Empty for the four name strings, so code
 * that builds text from a default instance meets no null strings.
 */
using System;

namespace  LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
public class AppointmentPersonTuple : TransferObjects.AppointmentPersonTupleTransferObject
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
    /// Mrmrs and the three name parts are independent strings; nothing here joins them, trims them
    /// or rejects null.
    /// </summary>
    public string Mrmrs
    {
        get
        {
            return mrmrs;
        }
        set
        {
            mrmrs = value;
        }
    }

    public string Firstname
    {
        get
        {
            return firstname;
        }
        set
        {
            firstname = value;
        }
    }

    public string MiddleName
    {
        get
        {
            return middleName;
        }
        set
        {
            middleName = value;
        }
    }

    public string Lastname
    {
        get
        {
            return lastname;
        }
        set
        {
            lastname = value;
        }
    }

    /// <summary>
    /// PersonId and ContactId are non-nullable, unlike MotherId, so each always holds a number, and
    /// that number is 0 on a default instance.
    /// </summary>
    public int PersonId
    {
        get
        {
            return personId;
        }
        set
        {
            personId = value;
        }
    }

    public int ContactId
    {
        get
        {
            return contactId;
        }
        set
        {
            contactId = value;
        }
    }

public static new AppointmentPersonTuple GetDefault()
{
return new AppointmentPersonTuple
{
appointmentId = 0,
motherId = 0,
type = 0,
status = 0,
mrmrs = string.Empty,
firstname = string.Empty,
middleName = string.Empty,
lastname = string.Empty,
personId = 0,
contactId = 0,
};
}
}
}
