/*
 * Plain data holder for a message box's name, title and text.
 */
namespace Lobster.MVVM
{
    public class MessageBoxData
    {
        public string Name { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }
    }
}
