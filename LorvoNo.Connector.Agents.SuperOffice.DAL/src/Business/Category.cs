/*
 * Represents a category row as get/set properties over the base transfer object's fields: an id,
 * name, rank, tooltip, a deleted flag, registered and updated fields, and a nullable category
 * family id. No property validates or converts its value. GetDefault zeros every number, including
 * the nullable ones, and sets Name and Tooltip to string.Empty.
 */
namespace  LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
public class Category : TransferObjects.CategoryTransferObject
{
    public int CategoryId
    {
        get
        {
            return categoryId;
        }
        set
        {
            categoryId = value;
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
    /// A nullable short rather than a bool, so null, 0 and other values are separate cases for
    /// callers; GetDefault picks 0.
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
    /// Nullable, but GetDefault sets it to 0 rather than null, so CategoryFamilyId.HasValue is true
    /// on a default instance.
    /// </summary>
    public int? CategoryFamilyId
    {
        get
        {
            return categoryFamilyId;
        }
        set
        {
            categoryFamilyId = value;
        }
    }

/// <summary>
/// Returns a new Category on each call; marked new, so it hides rather than overrides a same-named
/// inherited member.
/// </summary>
public static new Category GetDefault()
{
return new Category
{
categoryId = 0,
name = string.Empty,
rank = 0,
tooltip = string.Empty,
deleted = 0,
registered = 0,
registeredAssociateId = 0,
updated = 0,
updatedAssociateId = 0,
updatedCount = 0,
categoryFamilyId = 0,
};
}
}
}
