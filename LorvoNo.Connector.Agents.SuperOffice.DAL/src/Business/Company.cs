/*
 * Exposes a company record's fields as properties that read and write the base transfer object
 * directly: version numbers, two sets of contact name, department name and contact id (one set
 * prefixed Owner, one prefixed Db), a serial number, a key code, and registered and updated
 * fields. Every numeric field is non-nullable, so the zeros from GetDefault are ordinary values,
 * and all ten string fields start as string.Empty.
 */
using System;

namespace  LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
public class Company : TransferObjects.CompanyTransferObject
{
    public int CompanyId
    {
        get
        {
            return companyId;
        }
        set
        {
            companyId = value;
        }
    }

    /// <summary>
    /// Version is an int and Revision a short, kept as two separate numbers that nothing here
    /// combines or compares.
    /// </summary>
    public int Version
    {
        get
        {
            return version;
        }
        set
        {
            version = value;
        }
    }

    public short Revision
    {
        get
        {
            return revision;
        }
        set
        {
            revision = value;
        }
    }

    /// <summary>
    /// The Owner and Db name, department and id groups are independent fields; setting one group
    /// never changes the other, and nothing checks that a contact id matches its names.
    /// </summary>
    public string OwnerContactName
    {
        get
        {
            return ownerContactName;
        }
        set
        {
            ownerContactName = value;
        }
    }

    public string OwnerDepartmentName
    {
        get
        {
            return ownerDepartmentName;
        }
        set
        {
            ownerDepartmentName = value;
        }
    }

    public int OwnerContactId
    {
        get
        {
            return ownerContactId;
        }
        set
        {
            ownerContactId = value;
        }
    }

    public string DbContactName
    {
        get
        {
            return dbContactName;
        }
        set
        {
            dbContactName = value;
        }
    }

    public string DbDepartmentName
    {
        get
        {
            return dbDepartmentName;
        }
        set
        {
            dbDepartmentName = value;
        }
    }

    public int DbContactId
    {
        get
        {
            return dbContactId;
        }
        set
        {
            dbContactId = value;
        }
    }

    public string SerialNo
    {
        get
        {
            return serialNo;
        }
        set
        {
            serialNo = value;
        }
    }

    public string ExtraInfo
    {
        get
        {
            return extraInfo;
        }
        set
        {
            extraInfo = value;
        }
    }

    /// <summary>
    /// Kept exactly as assigned; nothing in this class produces or checks the value.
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

    /// <summary>
    /// A plain string, and the setter applies no format or length check.
    /// </summary>
    public string KeyCode
    {
        get
        {
            return keyCode;
        }
        set
        {
            keyCode = value;
        }
    }

/// <summary>
/// Marked new, so it hides a same-named inherited member rather than overriding it. Numbers become
/// 0 and strings become string.Empty; because no numeric field here is nullable, every number
/// matches default(int) or default(short), and only the strings differ from the default of their
/// type.
/// </summary>
public static new Company GetDefault()
{
return new Company
{
companyId = 0,
version = 0,
revision = 0,
ownerContactName = string.Empty,
ownerDepartmentName = string.Empty,
ownerContactId = 0,
dbContactName = string.Empty,
dbDepartmentName = string.Empty,
dbContactId = 0,
serialNo = string.Empty,
extraInfo = string.Empty,
encryptedCheck = string.Empty,
registered = 0,
registeredAssociateId = 0,
updated = 0,
updatedAssociateId = 0,
updatedCount = 0,
reserved = string.Empty,
reserved2 = string.Empty,
keyCode = string.Empty,
};
}
}
}
