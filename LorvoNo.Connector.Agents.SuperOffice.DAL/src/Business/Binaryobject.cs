/*
 * Describes a stored binary item, with its type strings, sizes, short flags and the byte array
 * itself, through properties that read and write the base transfer object's fields one to one.
 * GetDefault leaves BinaryData null while it gives the strings string.Empty and the numbers 0, so
 * callers must null-check BinaryData even on a default instance.
 */
namespace  LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
public class Binaryobject : TransferObjects.BinaryobjectTransferObject
{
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

    public string ConceptualType
    {
        get
        {
            return conceptualType;
        }
        set
        {
            conceptualType = value;
        }
    }

    public string MimeType
    {
        get
        {
            return mimeType;
        }
        set
        {
            mimeType = value;
        }
    }

    public string Description
    {
        get
        {
            return description;
        }
        set
        {
            description = value;
        }
    }

    /// <summary>
    /// OriginalSize and BlobSize are set independently; nothing here compares either one to
    /// BinaryData.Length, so both can disagree with the array actually held.
    /// </summary>
    public int OriginalSize
    {
        get
        {
            return originalSize;
        }
        set
        {
            originalSize = value;
        }
    }

    public int BlobSize
    {
        get
        {
            return blobSize;
        }
        set
        {
            blobSize = value;
        }
    }

    /// <summary>
    /// IsZipped and IsEncrypted are non-nullable shorts rather than bools, and this class never
    /// zips, unzips, encrypts or decrypts BinaryData based on them.
    /// </summary>
    public short IsZipped
    {
        get
        {
            return isZipped;
        }
        set
        {
            isZipped = value;
        }
    }

    public short IsEncrypted
    {
        get
        {
            return isEncrypted;
        }
        set
        {
            isEncrypted = value;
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
    /// The getter returns the stored array itself, not a copy, so writing into the returned array
    /// changes this object's data; the setter likewise keeps a reference to the caller's array.
    /// </summary>
    public byte[] BinaryData
    {
        get
        {
            return binaryData;
        }
        set
        {
            binaryData = value;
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
/// Unlike every other field in the default, binaryData is set to null rather than to an empty
/// array.
/// </summary>
public static new Binaryobject GetDefault()
{
return new Binaryobject
{
binaryObjectId = 0,
conceptualType = string.Empty,
mimeType = string.Empty,
description = string.Empty,
originalSize = 0,
blobSize = 0,
isZipped = 0,
isEncrypted = 0,
extraInfo = string.Empty,
binaryData = null,
registered = 0,
registeredAssociateId = 0,
updated = 0,
updatedAssociateId = 0,
updatedCount = 0,
};
}
}
}
