/*
 * Holds an annual tax document as a year and a path, and builds a display file name from the year.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Melbenia.App.Model
{
    public class Irpf : INotifyPropertyChanged
    {
        string _ano;
        string _ruta;

        public string ano
        {
            get => _ano;
            // Plain store; no change notification is raised.
            set => _ano = value;
        }

        public string ruta
        {
            get => _ruta;
            set => _ruta = value;
        }

        public string FileName
        {
            // Prefixes the year with no extension: ano "N" gives "IRPF_N", and a null year gives
            // "IRPF_".
            get => "IRPF_"+ano;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged([CallerMemberName]string propertyname = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }
    }
}
