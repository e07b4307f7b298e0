/*
 * Carries the filter for one mutation scan: a user, a date window, whether completed items are
 * skipped, a search category and an activity filter.
 */
using System;
using LorvoNo.Connector.Messages;

namespace LorvoNo.Connector.Agents.SuperOffice.Backend
{
    public class MutationCriteria
    {
        DateTime beginDateRange;
        DateTime endDateRange;
        bool skipCompleted;
        int searchCategoryId;
        UserState userState;
        string activityFilter;        

        public DateTime BeginDateRange
        {
            get { return beginDateRange; }
            set { beginDateRange = value; }
        }

        public DateTime EndDateRange
        {
            get { return endDateRange; }
            set { endDateRange = value; }
        }

        /// <summary>
        /// Unix-time views of the same fields as the DateTime properties, converted by
        /// SuperOfficeTools, so setting BeginDateRangeUnix replaces BeginDateRange.
        /// </summary>
        public int BeginDateRangeUnix
        {
            get { return SuperOfficeTools.ToUnixTime(beginDateRange); }
            set { beginDateRange = SuperOfficeTools.ToDateTime(value); }
        }

        public int EndDateRangeUnix
        {
            get { return SuperOfficeTools.ToUnixTime(endDateRange); }
            set { endDateRange = SuperOfficeTools.ToDateTime(value); }
        }
        
        public bool SkipCompleted
        {
            get { return skipCompleted; }
            set { skipCompleted = value; }
        }

        public int SearchCategoryId
        {
            get { return searchCategoryId; }
            set { searchCategoryId = value; }
        }

        public UserState UserState
        {
            get { return userState; }
            set { userState = value; }
        }

        public string ActivityFilter
        {
            get { return activityFilter; }
            set { activityFilter = value; }
        }

        /// <summary>
        /// Leaves both dates at DateTime.MinValue, the user null and SkipCompleted false.
        /// </summary>
        public MutationCriteria()
        {
        }

        /// <summary>
        /// SearchCategoryId and ActivityFilter are not set here, so they stay 0 and null until
        /// assigned.
        /// </summary>
        public MutationCriteria(UserState user,
                DateTime beginDateRange, 
                DateTime endDateRange,
                bool skipCompleted)
        {
            userState = user;
            this.beginDateRange = beginDateRange;
            this.endDateRange = endDateRange;
            this.skipCompleted = skipCompleted;
        }
    }
}
