/*
 * Declares a LiveChatService subclass whose only member is an empty constructor.
 */
namespace ValleTra
{
    internal class EditorLiveChatService:LiveChatService
    {
        public EditorLiveChatService()
        {
        }
    }

}
