/*
 * Holds one conversation category's id and name as settable properties.
 */
namespace Travel_Object
{
    public class ConversationCategory
    {
        public int conversationCateogyId { get; set; }
        public string conversationCategoryName { get; set; }
    }
}
