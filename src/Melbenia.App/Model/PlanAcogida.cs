/*
 * Plain record of an item with an integer id, a title and a url string, with no logic or
 * notification.
 */
namespace Melbenia.App.Model
{
    public class PlanAcogida
    {
        
        int _id;
        string _title;
        string _url;

        public int id
        {
            get => _id;
            set => _id = value;
        }

        public string title
        {
            get => _title;
            set => _title = value;
        }

        public string url
        {
            // Stored as given; nothing here checks that it is a well-formed address.
            get => _url;
            set => _url = value;
        }
    }
}
