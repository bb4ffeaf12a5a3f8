/*
 * Caps the text length of an attached Entry: it subscribes to TextChanged on attach and
 * unsubscribes on detach, and the handler puts the previous text back whenever the new text is
 * longer than MaxLength.
 */
using Xamarin.Forms;

namespace Melbenia.App.Behaviors
{
    public class EntryLengthValidatorBehavior : Behavior<Entry>
    {
        public int MaxLength { get; set; }

        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += OnEntryTextChanged;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.TextChanged -= OnEntryTextChanged;
        }

        void OnEntryTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                Entry objEntry = (Entry)sender;
                if (objEntry.Text != null && objEntry.Text.Length > MaxLength)
                {
                    // Unhooked during the restore so that setting Text does not re-enter this
                    // handler; any exception here is swallowed.
                    objEntry.TextChanged -= OnEntryTextChanged;
                    objEntry.Text = e.OldTextValue;
                    objEntry.TextChanged += OnEntryTextChanged;
                }
            }
            catch
            { }
        }
    }
}
