/*
 * Defines a driving-licence type with a code and a description, whose setters skip unchanged
 * values and raise PropertyChanged only on a real change. Equality through IEquatable compares the
 * description alone, so lookups such as List.Contains that use the default comparer treat two
 * entries with the same description as equal.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Melbenia.App.Model
{
    [Serializable]
    public class PermisoConduccion:INotifyPropertyChanged, IEquatable<PermisoConduccion>
    {
        string _codpermiso;
        string _descripcion;     

        public string codpermiso
        {
            get { return _codpermiso; }
            set
            {
                // Equal strings return early, so re-assigning the same code fires no notification.
                if (_codpermiso == value) return;
                _codpermiso = value;
                OnPropertyChanged();
            }
        }

        public string descripcion
        {
            get { return _descripcion; }
            set
            {
                if (_descripcion == value) return;
                // Stores the value and then notifies; the early return above suppresses no-op
                // events.
                _descripcion = value;
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged([CallerMemberName]string propertyname = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }

        /// <summary>
        /// Returns false for null and compares only descripcion: codes "B" and "C" with the same
        /// description count as equal. Two null descriptions also compare equal.
        /// </summary>
        public bool Equals(PermisoConduccion other)
        {
            return other != null &&
                   descripcion == other.descripcion;
        }
    }
}
