/*
 * Implements a small colour picker that keeps an opaque Color in step with three byte boxes and a
 * #RRGGBB text code. A box edit rebuilds Color with full alpha. A Color change refills the boxes
 * under the updatingBoxes guard and announces the derived HtmlColorCode. The code setter validates
 * and parses text, and the clipboard handlers copy and paste that code. PropertyChanged
 * subscribers are kept in a field updated by compare-and-swap, so adding and removing needs no
 * lock.
 */
#pragma warning disable 1591

namespace Lobster.MVVM
{
    using System;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.ComponentModel;
    using System.Windows.Media;
    using System.Windows.Input;
    
    
    /// <summary>
    /// ColorPicker
    /// </summary>
    public partial class MiniColorPicker : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing delegate for PropertyChanged, replaced as a whole on each add or remove.
        /// </summary>
        private PropertyChangedEventHandler _eventHandler;

        /// <summary>
        /// Starts false, so the constructor's assignment of true raises the first change
        /// notification.
        /// </summary>
        private bool htmlColorCodeIsValid;

        /// <summary>
        /// Set while ColorChanged fills the boxes, so their changes are not written back to Color.
        /// </summary>
        private bool updatingBoxes;

        /// <summary>
        /// Defaults to black and binds two-way by default, so a plain binding pushes picker edits
        /// back to the source. ColorChanged runs only when the value actually changes.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ColorProperty =
            System.Windows.DependencyProperty.Register("Color",
            typeof(System.Windows.Media.Color), typeof(MiniColorPicker),
            new System.Windows.FrameworkPropertyMetadata(System.Windows.Media.Colors.Black,
            System.Windows.FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
            new System.Windows.PropertyChangedCallback(MiniColorPicker.ColorChanged)));

        public MiniColorPicker() 
        {
            // Must run before the subscriptions below, since it creates the boxes they use.
            this.InitializeComponent();

            //get color value from components
            BoxRed.PropertyChanged += Component_PropertyChanged;
            BoxGreen.PropertyChanged += Component_PropertyChanged;
            BoxBlue.PropertyChanged += Component_PropertyChanged;

            HtmlColorCodeIsValid = true;
        }

        private void Component_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Skips echoes while ColorChanged writes the boxes. Without it, a box that raises
            // PropertyChanged on write would rebuild Color from one new channel and two old ones.
            if (updatingBoxes)
                return;
            // Alpha is forced to 255, so a translucent bound colour becomes opaque after any box
            // edit.
            Color = new Color() 
                {
                    A = 255,
                    R = BoxRed.ByteValue, 
                    G = BoxGreen.ByteValue, 
                    B = BoxBlue.ByteValue 
                };
        }

        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }
        
        private static void ColorChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            MiniColorPicker ctrl = (MiniColorPicker)target;
            var color = ctrl.Color;

            // update values
            ctrl.updatingBoxes = true;
            // Only R, G and B reach the boxes; the incoming alpha is not shown anywhere.
            ctrl.BoxRed.ByteValue = color.R;
            ctrl.BoxGreen.ByteValue = color.G;
            ctrl.BoxBlue.ByteValue = color.B;
            ctrl.updatingBoxes = false;

            // make sure HtmlColorCode property changed event is fired
            // used when the Color property is set by "normal" binding
            ctrl.OnPropertyChanged("HtmlColorCode");
            // Any Color can be written as a code, so an earlier invalid entry's flag is cleared.
            ctrl.HtmlColorCodeIsValid = true;
        }

        //implement INotifyPropertyChanged since our RGB values are not dependancy properties
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged 
        {
            add 
            {
                PropertyChangedEventHandler eventHandler = _eventHandler;
                PropertyChangedEventHandler comparand;
                do 
                {
                    comparand = eventHandler;
                    PropertyChangedEventHandler wanted = (PropertyChangedEventHandler)System.Delegate.Combine(comparand, value);
                    // CompareExchange returns the value it found. If that equals the snapshot the
                    // swap took effect; otherwise another thread changed the list, and the loop
                    // retries from the new value.
                    eventHandler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref _eventHandler, wanted, comparand);
                } while (eventHandler != comparand);
            }
            remove 
            {
                PropertyChangedEventHandler eventHandler = _eventHandler;
                PropertyChangedEventHandler comparand;
                do 
                {
                    comparand = eventHandler;
                    // Same retry loop for removal. Removing a handler that was never added leaves
                    // the delegate unchanged.
                    PropertyChangedEventHandler wanted = (PropertyChangedEventHandler)System.Delegate.Remove(comparand, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref _eventHandler, wanted, comparand);
                } while (eventHandler != comparand);
            }
        }

        public void OnPropertyChanged(string propertyName) 
        {
            // Copied to a local so a concurrent removal cannot null it between the check and the
            // call.
            var eventHandler = _eventHandler;
            if (eventHandler != null) 
            {
                PropertyChangedEventArgs e = new PropertyChangedEventArgs(propertyName);
                eventHandler.Invoke(this, e);
            }    
        }

        #endregion 

        public string HtmlColorCode
        {
            get
            {
                // Example: R=255, G=128, B=0 gives "#FF8000"; alpha is never included.
                return string.Format("#{0:X2}{1:X2}{2:X2}", Color.R, Color.G, Color.B);
            }
            set 
            {
                // parse HTML color value
                // An invalid code only sets the flag and leaves Color unchanged, so the last valid
                // colour stays on screen.
                HtmlColorCodeIsValid = IsHtmlColorCode(value);

                if(HtmlColorCodeIsValid == false)
                    return;

                // Each channel is parsed at a fixed offset after the '#'. The pattern anchors only
                // the start, so text after six digits is ignored. Example: "#1A2B3C" gives R=26,
                // G=43, B=60.
                int R = Convert.ToInt32(value.Substring(1,2), 16);
                int G = Convert.ToInt32(value.Substring(3,2), 16);
                int B = Convert.ToInt32(value.Substring(5,2), 16);

                // Assigning Color runs ColorChanged, which refills the boxes and announces the new
                // code.
                Color = new Color(){A = 255, R = (byte)R, G = (byte)G, B = (byte)B};
            }
        }

        public bool HtmlColorCodeIsValid
        {
            get
            {
                return htmlColorCodeIsValid;
            }

            // Notifies only on a real change, so a run of valid codes raises nothing further.
            private set
            {
                if (htmlColorCodeIsValid != value)
                {
                    htmlColorCodeIsValid = value;
                    OnPropertyChanged("HtmlColorCodeIsValid");
                }
            }
        }

        //copy to clipboard
        private void Copy(object sender, ExecutedRoutedEventArgs e)
        {
            Clipboard.Clear();
            // The copied text is always the six-digit upper-case form produced by HtmlColorCode.
            Clipboard.SetText(HtmlColorCode);
        }

        //paste from clipboard
        private void Paste(object sender, ExecutedRoutedEventArgs e)
        {
            // Text that fails the pattern only sets the invalid flag and leaves Color unchanged.
            HtmlColorCode = Clipboard.GetText();
        }

        private bool IsHtmlColorCode(string s) {
            if (s == null)
                return false;

            // Requires '#' followed by six hex digits at the very start, with letters in either
            // case.
            return  Regex.IsMatch(s, @"^#([\da-fA-F]{6})");
        }

        private void CanPaste(object sender, CanExecuteRoutedEventArgs e)
        {
            // if valid Html color code then allow paste
            e.CanExecute =  IsHtmlColorCode(Clipboard.GetText());    
        }

        //when mouse is clicked on parent frame then give it focus - i.e. to update on TextBox leave event
        private void UserControl_MouseUp(object sender, MouseButtonEventArgs e)
        {
            this.Focus();
        }
    }

    public class SampleValueConverter : IValueConverter 
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }
}

#pragma warning restore 1591
