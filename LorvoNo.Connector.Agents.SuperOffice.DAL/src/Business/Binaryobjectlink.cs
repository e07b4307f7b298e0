/*
 * Links a binary object id to an owner given as a table number and a record id, along with a
 * comment, a link type and a rank, all as pass-through properties over the base transfer object.
 * Every numeric field is non-nullable, so none of them can be null and GetDefault sets each one to
 * 0, while LinkComment starts as string.Empty.
 */
namespace  LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
public class Binaryobjectlink : TransferObjects.BinaryobjectlinkTransferObject
{
    public int BinaryObjectLinkId
    {
        get
        {
            return binaryObjectLinkId;
        }
        set
        {
            binaryObjectLinkId = value;
        }
    }

    public int BinaryObjectId
    {
        get
        {
            return binaryObjectId;
        }
        set
        {
            binaryObjectId = value;
        }
    }

    /// <summary>
    /// OwnerTable and OwnerRecord together identify the owner; nothing here checks that this pair,
    /// or BinaryObjectId, refers to an existing row.
    /// </summary>
    public short OwnerTable
    {
        get
        {
            return ownerTable;
        }
        set
        {
            ownerTable = value;
        }
    }

    public int OwnerRecord
    {
        get
        {
            return ownerRecord;
        }
        set
        {
            ownerRecord = value;
        }
    }

    public string LinkComment
    {
        get
        {
            return linkComment;
        }
        set
        {
            linkComment = value;
        }
    }

    public short LinkType
    {
        get
        {
            return linkType;
        }
        set
        {
            linkType = value;
        }
    }

    /// <summary>
    /// A plain short; this class applies no sorting or uniqueness to it across links.
    /// </summary>
    public short Rank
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

/// <summary>
/// Marked new, so it hides rather than overrides a same-named inherited member; each call returns a
/// fresh link with every field zeroed or empty.
/// </summary>
public static new Binaryobjectlink GetDefault()
{
return new Binaryobjectlink
{
binaryObjectLinkId = 0,
binaryObjectId = 0,
ownerTable = 0,
ownerRecord = 0,
linkComment = string.Empty,
linkType = 0,
rank = 0,
registered = 0,
registeredAssociateId = 0,
updated = 0,
updatedAssociateId = 0,
updatedCount = 0,
};
}
}
}
