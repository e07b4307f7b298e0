/*
 * Presents an associate as a user message. Six named fields are registered in a container, each
 * with a single delegate source named "value" that reads from the associate or its linked person
 * when the field is evaluated. The person row is fetched once in Initialize, while the email row
 * is looked up on every GetEmail call. GetInterface casts the descriptor's proxy to IUserMessage.
 */
using LorvoNo.Connector.Plumbing;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using LorvoNo.Connector.Messages;

namespace LorvoNo.Connector.Agents.SuperOffice.Messages
{
    public class UserMessageContext : IMessageContext
    {
        DataAgent agent;
        Associate message = null;
        Person person = null;

        IField id = new Field("Id");
        IField userName = new Field("UserName");
        IField name = new Field("Name");
        IField firstName = new Field("FirstName");
        IField lastName = new Field("LastName");
        IField email = new Field("Email");
        FieldContainer fieldContainer = new FieldContainer();

        public UserMessageContext(DataAgent agent, Associate msg)
        {
            this.agent = agent;
            Initialize(msg);
        }

        public Plumbing.IField GetField(string name)
        {
            return fieldContainer.GetField(name);
        }

        void RegisterField(IField field)
        {
            fieldContainer.RegisterField(field);
        }

        public void GetId(out IDataValue value)
        {
            value = new DataValue(message.AssociateId);
        }

        public void GetUserName(out IDataValue value)
        {
            value = new DataValue(message.Name);
        }

        /// <summary>
        /// A missing person or a null name becomes an empty part. The last name is appended with a
        /// space only when both parts are non-empty: "Ann" and "Lee" give "Ann Lee", "Ann" and ""
        /// give "Ann", and "" and "Lee" give an empty string.
        /// </summary>
        public void GetName(out IDataValue value)
        {
            var firstName = "";
            var lastName = "";

            if (person != null)
            {
                if (person.Firstname != null)
                    firstName = person.Firstname;

                if (person.Lastname != null)
                    lastName = person.Lastname;
            }
            var fullName = firstName;
            if (fullName.Length > 0 && lastName.Length > 0)
            {
                fullName += " " + lastName;
            }
            value = new DataValue(fullName);
        }

        /// <summary>
        /// Unlike GetName, a person's null Firstname is passed through unchanged; the empty default
        /// applies only when there is no person.
        /// </summary>
        public void GetFirstName(out IDataValue value)
        {
            var firstName = "";

            if (person != null)
                firstName = person.Firstname;

            value = new DataValue(firstName);
        }

        public void GetLastName(out IDataValue value)
        {
            var lastName = "";

            if (person != null)
                lastName = person.Lastname;

            value = new DataValue(lastName);
        }

        /// <summary>
        /// The value is null when the associate has no person or the person has no email row.
        /// </summary>
        public void GetEmail(out IDataValue value)
        {
            if (person == null)
            {
                value = null;
                return;
            }

            var email = agent.Provider.Catalog.Email.SelectPerson(person.PersonId);
            if (email == null) value = null;
            else value = new DataValue(email.EmailAddress);
        }


        /// <summary>
        /// Must run before any field is read, since message and person are set here; the
        /// constructor calls it.
        /// </summary>
        public void Initialize(Associate msg)
        {
            message = msg;
            person = agent.Provider.Catalog.Person.SelectOne(msg.PersonId);

            RegisterField(id);
            RegisterField(userName);
            RegisterField(name);
            RegisterField(firstName);
            RegisterField(lastName);
            RegisterField(email);

            id.Pipeline.AddElement(new DelegateElementSource(
                "value", GetId));
            userName.Pipeline.AddElement(new DelegateElementSource(
                "value", GetUserName));
            name.Pipeline.AddElement(new DelegateElementSource(
                "value", GetName));
            firstName.Pipeline.AddElement(new DelegateElementSource(
                "value", GetFirstName));
            lastName.Pipeline.AddElement(new DelegateElementSource(
                "value", GetLastName));
            email.Pipeline.AddElement(new DelegateElementSource(
                "value", GetEmail));
        }

        MessageDescriptor descriptor = MessageDescriptors.GetDescriptor(typeof(IUserMessage));
        public IUserMessage GetInterface()
        {
            // The as cast yields null if the proxy does not implement IUserMessage.
            IMessage message = (IMessage)descriptor.MessageProxy.CreateInstance(this);
            return message as IUserMessage;
        }
    }
}
