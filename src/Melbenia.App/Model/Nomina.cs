/*
 * Describes one payslip by month, year, employer name, ID value and path, and derives a PDF file
 * name from the first three.
 */
namespace Melbenia.App.Model
{
    public class Nomina
    {
        string _mes;
        string _ano;
        string _nombreEmpresa;
        string _cvDni;
        string _ruta;

        public string mes
        {
            get => _mes;
            set => _mes = value;
        }

        public string ano
        {
            get => _ano;
            set => _ano = value;
        }

        public string nombreEmpresa
        {
            get => _nombreEmpresa;
            set => _nombreEmpresa = value;
        }

        public string cvDni
        {
            get => _cvDni;
            set => _cvDni = value;
        }

        /// <summary>
        /// The path is separate from FileName; nothing here combines the two.
        /// </summary>
        public string ruta
        {
            get => _ruta;
            set => _ruta = value;
        }

        public string FileName
        {
            // Joins with underscores and adds ".pdf": employer "E", ano "A", mes "03" gives
            // "E_A_03.pdf"; null parts become empty, giving at least "__.pdf".
            get => nombreEmpresa+"_"+ano+"_"+mes+".pdf";
        }
    }
}
