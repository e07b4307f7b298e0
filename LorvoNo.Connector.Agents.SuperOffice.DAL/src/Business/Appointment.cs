/*
 * Gives each field inherited from the appointment transfer object a public property whose getter
 * returns it and whose setter overwrites it, with no checks or conversion, so a property and its
 * field always hold the same value. GetDefault builds a fresh instance in which every numeric
 * field is 0 and the two string fields are empty strings, so none of the nullable fields is left
 * null. The nested Statuses enum names some of the short codes the Status property can hold, so
 * code can cast between the two.
 */
using System;

namespace  LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
/// <summary>
/// Declares no fields of its own; all state lives in the inherited fields, so these properties and
/// the base fields are two views of the same storage.
/// </summary>
public class Appointment : TransferObjects.AppointmentTransferObject
{
    /// <summary>
    /// Non-nullable, unlike most of the id properties that follow, so it always holds a number;
    /// GetDefault gives 0.
    /// </summary>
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

    /// <summary>
    /// Nullable, so null and 0 are different values here; GetDefault picks 0, which means
    /// ContactId.HasValue is true on a default instance.
    /// </summary>
    public int? ContactId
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

    public int? PersonId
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

    public int? RegisteredAssociateId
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

    public int Done
    {
        get
        {
            return done;
        }
        set
        {
            done = value;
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

    /// <summary>
    /// Declared as short?, so an int outside -32768 to 32767 needs an explicit cast to be assigned,
    /// and in an unchecked context that cast wraps the value instead of failing.
    /// </summary>
    public short? Leadtime
    {
        get
        {
            return leadtime;
        }
        set
        {
            leadtime = value;
        }
    }

    public int TaskIdx
    {
        get
        {
            return taskIdx;
        }
        set
        {
            taskIdx = value;
        }
    }

    public int? PriorityIdx
    {
        get
        {
            return priorityIdx;
        }
        set
        {
            priorityIdx = value;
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
    /// Holds raw short codes, while Statuses below uses short as its underlying type, so
    /// (Statuses)Status.Value and (short)Statuses.Completed convert without loss. A null Status has
    /// no enum counterpart, and the 0 set by GetDefault matches no named member.
    /// </summary>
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
    /// The backing field is named private_ because private is a C# keyword and cannot be used as a
    /// plain identifier.
    /// </summary>
    public short? Private
    {
        get
        {
            return private_;
        }
        set
        {
            private_ = value;
        }
    }

    public short? Alarm
    {
        get
        {
            return alarm;
        }
        set
        {
            alarm = value;
        }
    }

    public int? TextId
    {
        get
        {
            return textId;
        }
        set
        {
            textId = value;
        }
    }

    public int? ProjectId
    {
        get
        {
            return projectId;
        }
        set
        {
            projectId = value;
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

    public int? DocumentId
    {
        get
        {
            return documentId;
        }
        set
        {
            documentId = value;
        }
    }

    public short? ColorIndex
    {
        get
        {
            return colorIndex;
        }
        set
        {
            colorIndex = value;
        }
    }

    public int? InvitedPersonId
    {
        get
        {
            return invitedPersonId;
        }
        set
        {
            invitedPersonId = value;
        }
    }

    /// <summary>
    /// ActiveDate and EndDate are nullable ints rather than a date type, and this class does no
    /// conversion between the two.
    /// </summary>
    public int? ActiveDate
    {
        get
        {
            return activeDate;
        }
        set
        {
            activeDate = value;
        }
    }

    public int? EndDate
    {
        get
        {
            return endDate;
        }
        set
        {
            endDate = value;
        }
    }

    public short? LagTime
    {
        get
        {
            return lagTime;
        }
        set
        {
            lagTime = value;
        }
    }

    public short? Source
    {
        get
        {
            return source;
        }
        set
        {
            source = value;
        }
    }

    public int? UserdefId
    {
        get
        {
            return userdefId;
        }
        set
        {
            userdefId = value;
        }
    }

    public int? Userdef2Id
    {
        get
        {
            return userdef2Id;
        }
        set
        {
            userdef2Id = value;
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

    /// <summary>
    /// A plain short, not nullable; incrementing it past 32767 wraps to -32768 in an unchecked
    /// context.
    /// </summary>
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

    public int? ActiveLinks
    {
        get
        {
            return activeLinks;
        }
        set
        {
            activeLinks = value;
        }
    }

    public int? RecurrenceRuleId
    {
        get
        {
            return recurrenceRuleId;
        }
        set
        {
            recurrenceRuleId = value;
        }
    }

    /// <summary>
    /// The setter keeps whatever it is given, null included; only GetDefault guarantees a non-null
    /// empty string.
    /// </summary>
    public string Location
    {
        get
        {
            return location;
        }
        set
        {
            location = value;
        }
    }

    public short? AlldayEvent
    {
        get
        {
            return alldayEvent;
        }
        set
        {
            alldayEvent = value;
        }
    }

    public short? FreeBusy
    {
        get
        {
            return freeBusy;
        }
        set
        {
            freeBusy = value;
        }
    }

    public short? RejectCounter
    {
        get
        {
            return rejectCounter;
        }
        set
        {
            rejectCounter = value;
        }
    }

    public int? EmailId
    {
        get
        {
            return emailId;
        }
        set
        {
            emailId = value;
        }
    }

    /// <summary>
    /// Like Location, stored as given with no null or length check; GetDefault starts it as
    /// string.Empty.
    /// </summary>
    public string RejectReason
    {
        get
        {
            return rejectReason;
        }
        set
        {
            rejectReason = value;
        }
    }

    public short? HasAlarm
    {
        get
        {
            return hasAlarm;
        }
        set
        {
            hasAlarm = value;
        }
    }

    public int? AssignedBy
    {
        get
        {
            return assignedBy;
        }
        set
        {
            assignedBy = value;
        }
    }

    public int? PreferredTZLocation
    {
        get
        {
            return preferredTZLocation;
        }
        set
        {
            preferredTZLocation = value;
        }
    }

    public int? SaleId
    {
        get
        {
            return saleId;
        }
        set
        {
            saleId = value;
        }
    }

    public int? SuggestedAppointmentId
    {
        get
        {
            return suggestedAppointmentId;
        }
        set
        {
            suggestedAppointmentId = value;
        }
    }

    public int? SuggestedDocumentId
    {
        get
        {
            return suggestedDocumentId;
        }
        set
        {
            suggestedDocumentId = value;
        }
    }

    public short? IsMilestone
    {
        get
        {
            return isMilestone;
        }
        set
        {
            isMilestone = value;
        }
    }

    public int? OpportunityId
    {
        get
        {
            return opportunityId;
        }
        set
        {
            opportunityId = value;
        }
    }

/// <summary>
/// Static and marked new, so it hides rather than overrides a same-named inherited member, and
/// which version runs depends on the type name written at the call. Each nullable number is set to
/// 0 instead of being left null, and Location and RejectReason are set to string.Empty, so the
/// result holds no nulls. Each call returns a separate object, so changing one default instance
/// does not affect another.
/// </summary>
public static new Appointment GetDefault()
{
return new Appointment
{
appointmentId = 0,
contactId = 0,
personId = 0,
associateId = 0,
groupIdx = 0,
registered = 0,
registeredAssociateId = 0,
done = 0,
doBy = 0,
leadtime = 0,
taskIdx = 0,
priorityIdx = 0,
type = 0,
status = 0,
private_ = 0,
alarm = 0,
textId = 0,
projectId = 0,
motherId = 0,
documentId = 0,
colorIndex = 0,
invitedPersonId = 0,
activeDate = 0,
endDate = 0,
lagTime = 0,
source = 0,
userdefId = 0,
userdef2Id = 0,
updated = 0,
updatedAssociateId = 0,
updatedCount = 0,
activeLinks = 0,
recurrenceRuleId = 0,
location = string.Empty,
alldayEvent = 0,
freeBusy = 0,
rejectCounter = 0,
emailId = 0,
rejectReason = string.Empty,
hasAlarm = 0,
assignedBy = 0,
preferredTZLocation = 0,
saleId = 0,
suggestedAppointmentId = 0,
suggestedDocumentId = 0,
isMilestone = 0,
opportunityId = 0,
};
}

/// <summary>Values of appointment.status that the SuperOffice agent writes or tests.</summary>
public enum Statuses : short
{
/// <summary>
/// Values are set explicitly, so a stored short keeps its meaning whatever the member order. Codes
/// such as 0 or 4 through 8 have no name here, and casting one gives an unnamed enum value rather
/// than an error.
/// </summary>
NotStarted = 1,
Started = 2,
Completed = 3,
/// <summary>A declined booking.</summary>
Refused = 9
}
}
}
