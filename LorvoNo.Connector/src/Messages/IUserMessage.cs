/*
 * Describes a user as message fields for id, user name, name, first and last name, and email.
 */
using LorvoNo.Connector.Plumbing;

namespace LorvoNo.Connector.Messages
{
	public interface IUserMessage: IMessage
	{
		IField Id { get; }
		IField UserName { get; }
		IField Name { get; }
		IField FirstName { get; }
		IField LastName { get; }
		IField Email { get; }
	}
}
