/*
 * Flattens the associate fields together with person name parts, a user group name, a contact id
 * and a retired flag into one object, each field reached through a get/set property that writes
 * straight to the base transfer object. It repeats every property Associate exposes, with matching
 * types, but keeps the associate's name in AssociateName instead of Name, so code moving data
 * between the two has to map that property by hand. GetDefault returns zeros and empty strings
 * throughout.
 */
using System;

namespace  LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
/// <summary>
/// Does not derive from Associate, so an instance cannot be passed where an Associate is expected
/// even though the shared properties match in type.
/// </summary>
public class AssociatePersonTuple : TransferObjects.AssociatePersonTupleTransferObject
{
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

    /// <summary>
    /// The counterpart of Associate.Name under a different property and backing field; both are
    /// plain strings that default to string.Empty.
    /// </summary>
    public string AssociateName
    {
        get
        {
            return associateName;
        }
        set
        {
            associateName = value;
        }
    }

    public short? Rank
    {
        get
        {
            return rank;
        }
        set
        {
            rank = value;
        }
    }

    public string Tooltip
    {
        get
        {
            return tooltip;
        }
        set
        {
            tooltip = value;
        }
    }

    public short? Deleted
    {
        get
        {
            return deleted;
        }
        set
        {
            deleted = value;
        }
    }

    public int GroupIdx
    {
        get
        {
            return groupIdx;
        }
        set
        {
            groupIdx = value;
        }
    }

    public int Lastlogin
    {
        get
        {
            return lastlogin;
        }
        set
        {
            lastlogin = value;
        }
    }

    public int Lastlogout
    {
        get
        {
            return lastlogout;
        }
        set
        {
            lastlogout = value;
        }
    }

    /// <summary>
    /// A non-nullable int, so a missing value cannot be marked with null here; a default instance
    /// reads 0.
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

    public int Checklistlimit
    {
        get
        {
            return checklistlimit;
        }
        set
        {
            checklistlimit = value;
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

    public string UserFlags
    {
        get
        {
            return userFlags;
        }
        set
        {
            userFlags = value;
        }
    }

    public int Registered
    {
        get
        {
            return registered;
        }
        set
        {
            registered = value;
        }
    }

    public int RegisteredAssociateId
    {
        get
        {
            return registeredAssociateId;
        }
        set
        {
            registeredAssociateId = value;
        }
    }

    public int Updated
    {
        get
        {
            return updated;
        }
        set
        {
            updated = value;
        }
    }

    public int UpdatedAssociateId
    {
        get
        {
            return updatedAssociateId;
        }
        set
        {
            updatedAssociateId = value;
        }
    }

    public short UpdatedCount
    {
        get
        {
            return updatedCount;
        }
        set
        {
            updatedCount = value;
        }
    }

    public short? IsLocation
    {
        get
        {
            return isLocation;
        }
        set
        {
            isLocation = value;
        }
    }

    public int? TzLocationId
    {
        get
        {
            return tzLocationId;
        }
        set
        {
            tzLocationId = value;
        }
    }

    public string LocationAddress
    {
        get
        {
            return locationAddress;
        }
        set
        {
            locationAddress = value;
        }
    }

    public int? EjuserId
    {
        get
        {
            return ejuserId;
        }
        set
        {
            ejuserId = value;
        }
    }

    public string EncryptedCheck
    {
        get
        {
            return encryptedCheck;
        }
        set
        {
            encryptedCheck = value;
        }
    }

    public string Reserved
    {
        get
        {
            return reserved;
        }
        set
        {
            reserved = value;
        }
    }

    public string Reserved2
    {
        get
        {
            return reserved2;
        }
        set
        {
            reserved2 = value;
        }
    }

    public string Osname
    {
        get
        {
            return osname;
        }
        set
        {
            osname = value;
        }
    }

    public string Mailname
    {
        get
        {
            return mailname;
        }
        set
        {
            mailname = value;
        }
    }

    public int? TimeZoneId
    {
        get
        {
            return timeZoneId;
        }
        set
        {
            timeZoneId = value;
        }
    }

    /// <summary>
    /// Firstname, MiddleName and Lastname are stored separately with no combined name property, and
    /// each setter keeps null as given.
    /// </summary>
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
    /// Holds a name string beside the numeric GroupIdx; nothing here keeps the two consistent.
    /// </summary>
    public string UsergroupName
    {
        get
        {
            return usergroupName;
        }
        set
        {
            usergroupName = value;
        }
    }

    /// <summary>
    /// Non-nullable, unlike Appointment.ContactId, which is int?; copying from an appointment
    /// therefore needs the null case handled first.
    /// </summary>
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

    /// <summary>
    /// A nullable short flag like Deleted, so null, 0 and other numbers are separate cases; the two
    /// flags are independent fields, and setting one never changes the other.
    /// </summary>
    public short? Retired
    {
        get
        {
            return retired;
        }
        set
        {
            retired = value;
        }
    }

/// <summary>
/// Static and marked new, hiding rather than overriding a same-named inherited member. It sets
/// every string, including the three name parts and UsergroupName, to string.Empty and every
/// number, nullable or not, to 0, so the returned instance holds no nulls and each call yields a
/// separate object.
/// </summary>
public static new AssociatePersonTuple GetDefault()
{
return new AssociatePersonTuple
{
associateId = 0,
associateName = string.Empty,
rank = 0,
tooltip = string.Empty,
deleted = 0,
groupIdx = 0,
lastlogin = 0,
lastlogout = 0,
personId = 0,
checklistlimit = 0,
type = 0,
userFlags = string.Empty,
registered = 0,
registeredAssociateId = 0,
updated = 0,
updatedAssociateId = 0,
updatedCount = 0,
isLocation = 0,
tzLocationId = 0,
locationAddress = string.Empty,
ejuserId = 0,
encryptedCheck = string.Empty,
reserved = string.Empty,
reserved2 = string.Empty,
osname = string.Empty,
mailname = string.Empty,
timeZoneId = 0,
firstname = string.Empty,
middleName = string.Empty,
lastname = string.Empty,
usergroupName = string.Empty,
contactId = 0,
retired = 0,
};
}
}
}
