/*
 * Vertical slider for one colour component: clicking or dragging inside Box sets a value between 0
 * and 1 from the pointer height, the top giving 1 and the bottom 0. The value is stored once as a
 * double and also exposed as a byte, and a change raises PropertyChanged for both. While the left
 * button is held during a move the control captures the mouse, so dragging outside Box keeps
 * updating the value, and the capture is released on the first move without the button.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Lobster.MVVM
    {
    public partial class MiniColorComponentCtrl : UserControl, INotifyPropertyChanged
        {
        double doubleValue;

        public static readonly DependencyProperty InnerBackgroundProperty = DependencyProperty.Register("InnerBackground", typeof(object), typeof(MiniColorComponentCtrl), new UIPropertyMetadata());

        public MiniColorComponentCtrl()
            {
            InitializeComponent();
            }

        public object InnerBackground
            {
            get { return GetValue(InnerBackgroundProperty); }
            set { SetValue(InnerBackgroundProperty, value); }
            }

        /// <summary>
        /// Maps a height inside Box to a component: with ActualHeight 200, position 50 gives 1 -
        /// 50/200 = 0.75; positions outside the box give values outside 0..1, which DoubleValue
        /// clamps. A zero height, as before layout, gives 0.
        /// </summary>
        double ConvertVPosToColorComponent(double pos)
            {
            if (Box.ActualHeight == 0)
                return 0;
            return 1.0 - (pos / Box.ActualHeight);
            }

        public double DoubleValue
            {
            get
                {
                return doubleValue;
                }
            private set
                {
                double clamped = Math.Max(Math.Min(value, 1.0), 0.0);
                if (doubleValue != clamped)
                    {
                    doubleValue = clamped;
                    OnPropertyChanged("ByteValue");
                    OnPropertyChanged("DoubleValue");
                    }
                }
            }

        public byte ByteValue
            {
            get
                {
                // Truncates rather than rounds: 0.5 gives 127.5, stored as 127.
                return (byte) (doubleValue * 255);
                }
            set
                {
                DoubleValue = value / 255.0;
                }
            }

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
            {
            PropertyChangedEventHandler eh;
            eh = this.PropertyChanged;
            if (eh != null)
                {
                PropertyChangedEventArgs args = new PropertyChangedEventArgs(propertyName);
                eh(this, args);
                }
            }

        private void Box_MouseDown(object sender, MouseButtonEventArgs e)
            {
            DoubleValue = ConvertVPosToColorComponent(e.GetPosition((IInputElement) sender).Y);
            }

        private void Box_MouseMove(object sender, MouseEventArgs e)
            {
            UIElement element = (UIElement) sender;
            if (e.LeftButton == MouseButtonState.Pressed)
                {
                DoubleValue = ConvertVPosToColorComponent((int) e.GetPosition(element).Y);
                element.CaptureMouse();
                }
            else
                {
                element.ReleaseMouseCapture();
                }
            }
        }
    }
