/*
 * Plain record of a CV code with three text fields, del, emailAnt and tipo. It has no logic or
 * notification; values are stored exactly as assigned.
 */
namespace Melbenia.App.Model
{
    public class MoodleUser
    {
        int _codcv;
        string _del;
        string _emailAnt;
        string _tipo;

        public int codcv
        {
            get => _codcv;
            // The CV code is an int here, while other records may keep it as text.
            set => _codcv = value;
        }

        public string del
        {
            get => _del;
            set => _del = value;
        }

        public string emailAnt
        {
            get => _emailAnt;
            set => _emailAnt = value;
        }

        public string tipo
        {
            get => _tipo;
            set => _tipo = value;
        }
    }
}
