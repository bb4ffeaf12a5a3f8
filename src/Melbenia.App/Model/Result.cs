/*
 * Simple result with an integer code and a message text; nothing here checks or fixes which codes
 * mean success.
 */
namespace Melbenia.App.Model
{
    public class Result
    {
        int _code;
        string _message;

        public int code
        {
            get { return _code; }
            set { _code = value; }
        }

        public string message
        {
            get { return _message; }
            set { _message = value; }
        }
    }
}
