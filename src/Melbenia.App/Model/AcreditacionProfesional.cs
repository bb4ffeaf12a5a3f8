/*
 * Two plain data shapes for a professional accreditation: a stored record with id, tipo, nombre
 * and documento, and a DTO carrying dates, issuer and hours with its own validity check.
 */
namespace Melbenia.App.Model
{
    public class AcreditacionProfesional
    {
        public int id { get; set; }
        public string tipo { get; set; }
        public string nombre { get; set; }
        public string documento { get; set; }
    }

    public class AcreditacionProfesionalDTO
    {
        public string tipo { get; set; }
        public string fecha { get; set; }
        public string fechaCaducidad { get; set; }
        public string entidadEmisora { get; set; }
        public string documento { get; set; }
        public int numeroHoras { get; set; }
        /// <summary>
        /// True only when tipo, fecha and entidadEmisora are all non-null and non-empty;
        /// whitespace-only text passes, fecha is never parsed, and fechaCaducidad, documento and
        /// numeroHoras are never checked.
        /// </summary>
        public bool IsValid => !string.IsNullOrEmpty(tipo) && !string.IsNullOrEmpty(fecha) && !string.IsNullOrEmpty(entidadEmisora);
    }
}
