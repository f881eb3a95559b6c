/*
 * Holds a conversation's text and the ids of its language, category and batch.
 */
namespace Travel_Object
{
    public class Conversation
    {
        public int ConversationId { get; set; }
        public int LanguageId { get; set; }
        public int CategoryId { get; set; }
        public int BatchId { get; set; }
        public string Content { get; set; }
    }
}
