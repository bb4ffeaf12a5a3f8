/*
 * Holds a value of type T together with a list of rules. Validate checks every rule against Value,
 * gathers the ValidationMessage of each rule that fails into Errors, and sets IsValid only when
 * none fail. Errors, Value and IsValid each raise PropertyChanged when set.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Melbenia.App.Validation
{
	/// <summary>
	/// Clase padre de la que heredan todos los campos de la vista registro cv
	/// </summary>
	public class ValidatableObject<T> : IValidity
	{
		private readonly List<IValidationRule<T>> _validations;
		private List<string> _errors;
		private T _value;
		private bool _isValid;

		public List<IValidationRule<T>> Validations => _validations;

		public List<string> Errors
		{
			get { return _errors; }
			set
			{
				this._errors = value;
				OnPropertyChanged(nameof(Errors));
			}
		}
		public T Value
		{
			get { return _value; }
			set
			{
				// Assigning Value does not re-run the rules. IsValid and Errors keep their old
				// state until Validate is called.
				_value = value;
				OnPropertyChanged(nameof(Value));
			}
		}
		public bool IsValid
		{
			get { return _isValid; }
			set
			{
				_isValid = value;
				OnPropertyChanged(nameof(IsValid));
			}
		}

		public ValidatableObject()
		{
			// Starts out valid with no errors, so a field that has not been validated yet shows no
			// error message.
			_isValid = true;
			_errors = new List<string>();
			_validations = new List<IValidationRule<T>>();

		}


		public bool Validate()
		{
			// Empties the current list in place before a new list replaces it, so anyone holding
			// the old list sees it emptied.
			Errors.Clear();

			// Deferred query that ToList runs once. Messages keep the order of the rules: with
			// rules A and B where only B fails, Errors is [B's message] and IsValid is false.
			var errores = _validations.Where(v => !v.Check(Value)).Select(v => v.ValidationMessage);

			Errors = errores.ToList();
			IsValid = !Errors.Any();

			return this.IsValid;
		}


		#region INotifyPropertyChanged implementation
		public event PropertyChangedEventHandler PropertyChanged;

		void OnPropertyChanged([CallerMemberName] string propertyname = null)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyname));
		}
		#endregion
	}
}
