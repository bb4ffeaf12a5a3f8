/*
 * Records two boolean consent-style flags for a CV code and a site. The two flags use setters that
 * skip unchanged values, while the code and site are plain stores. Nothing raises notifications or
 * ties the flags together.
 */
namespace Melbenia.App.Model
{
    public class Rpgd
    {
        int _codCv;
        string _sede;
        bool _rpgd1;
        bool _rpgd2;

        public int codCv
        {
            get => _codCv;
            set => _codCv = value;
        }

        public string sede
        {
            get => _sede;
            set => _sede = value;
        }

        public bool rpgd1
        {
            get => _rpgd1;
            set
            {
                // Same-value assignments return early; otherwise the flag is stored.
                if (_rpgd1 == value) return;
                _rpgd1 = value;
            }
        }

        public bool rpgd2
        {
            get => _rpgd2;
            set
            {
                // Independent of rpgd1; either flag can be set without the other.
                if (_rpgd2 == value) return;
                _rpgd2 = value;
            }
        }
    }
}
