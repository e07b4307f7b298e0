/*
 * Mirrors an associate record as public properties, one for each field of the base transfer
 * object, each getter returning and each setter overwriting that field with no validation. Flags
 * such as Deleted and IsLocation are stored as short? rather than bool, so callers compare them
 * with numbers and must allow for null. GetDefault fills every field with 0 or string.Empty, so a
 * default instance holds no null strings and no null numbers.
 */
using System;

namespace  LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
public class Associate : TransferObjects.AssociateTransferObject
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

    /// <summary>
    /// A nullable short used as a flag, so null, 0 and any other number are three distinct cases
    /// for a caller; GetDefault picks 0.
    /// </summary>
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

    /// <summary>
    /// Lastlogin and Lastlogout are plain ints, not dates; this class does no conversion to
    /// DateTime.
    /// </summary>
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

    /// <summary>
    /// Kept as an opaque string; nothing in this class parses it or splits it into separate flags.
    /// </summary>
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

    /// <summary>
    /// A non-nullable int here, whereas Appointment declares its RegisteredAssociateId as int?, so
    /// copying the value from an Appointment needs the null case handled.
    /// </summary>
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

    /// <summary>
    /// Stored and returned exactly as set; this class neither computes nor verifies the value.
    /// </summary>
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

    /// <summary>
    /// TimeZoneId and TzLocationId are separate nullable ints, and nothing here keeps them
    /// consistent with each other.
    /// </summary>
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
/// Static and marked new, so it hides rather than overrides a same-named inherited member, and
/// which version runs depends on the type named at the call. All nine string fields become
/// string.Empty and every number, nullable or not, becomes 0. Each call returns a new instance, so
/// callers can change the result without affecting later defaults.
/// </summary>
public static new Associate GetDefault()
{
return new Associate
{
associateId = 0,
name = string.Empty,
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
};
}
}
}
