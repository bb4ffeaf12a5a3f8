/*
 * Carries one course record: its id, fullname, passed and signed flags, an integer tipo, the
 * owner's dni and oficina, a path, PDF and test URLs, and whether it is obligatorio. It is a plain
 * holder: every property simply reads or writes its backing field, with no validation and no
 * change notification, so a view bound to it will not refresh when a value changes after binding.
 */
namespace Melbenia.App.Model
{
    public class CursoPrl
    {
        private int _courseid;
        private string _fullname;
        private bool _aprobado;
        private bool _firmado;
        private int _tipo;
        private string _dni;
        private string _oficina;
        private string _ruta;
        /// <summary>
        /// pdfUrl and testUrl are stored exactly as given; no URL format is checked.
        /// </summary>
        private string _pdfUrl;
        private string _testUrl;
        private bool _obligatorio;

        public int courseid
        {
            get { return _courseid; }
            set { _courseid = value; }
        }

        public string fullname
        {
            get { return _fullname; }
            set { _fullname = value; }
        }

        public bool aprobado
        {
            get { return _aprobado; }
            set { _aprobado = value; }
        }

        public bool firmado
        {
            get { return _firmado; }
            set { _firmado = value; }
        }

        public int tipo
        {
            get { return _tipo; }
            set { _tipo = value; }
        }

        public string dni
        {
            get { return _dni; }
            set { _dni = value; }
        }

        public string oficina
        {
            get { return _oficina; }
            set { _oficina = value; }
        }

        public string ruta
        {
            get { return _ruta; }
            set { _ruta = value; }
        }

        public string pdfUrl
        {
            get { return _pdfUrl; }
            set { _pdfUrl = value; }
        }

        public string testUrl
        {
            get { return _testUrl; }
            set { _testUrl = value; }
        }

        public bool obligatorio
        {
            get { return _obligatorio; }
            set { _obligatorio = value; }
        }
    }
}
