using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace IQLogger.UserInterface {
    public class PlaceholderTextBox : TextBox {
        private bool skipTextChangedEvent;

        public PlaceholderTextBox() => Loaded += OnLoaded;

        public string PlaceholderText { get; set; }

        public new string Text {
            get => !base.Text.Equals(PlaceholderText) ? base.Text : string.Empty;
            set => base.Text = value;
        }

        protected override void OnGotFocus(RoutedEventArgs e) {
            base.OnGotFocus(e);

            if (base.Text.Equals(PlaceholderText))
                ClearPlaceholderText();
        }

        protected override void OnLostFocus(RoutedEventArgs e) {
            base.OnLostFocus(e);

            if (string.IsNullOrEmpty(base.Text))
                DisplayPlaceholderText();
        }

        protected override void OnTextChanged(TextChangedEventArgs e) {
            base.OnTextChanged(e);

            if (skipTextChangedEvent || HasEffectiveKeyboardFocus)
                return;

            if (base.Text == string.Empty) {
                DisplayPlaceholderText();
                return;
            }

            if (base.Text == PlaceholderText) {
                ClearPlaceholderText();
                return;
            }

            var converter = new BrushConverter();
            Foreground = (Brush) converter.ConvertFromString("#5e5e5e");
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs) {
            var converter = new BrushConverter();
            Foreground = (Brush) converter.ConvertFromString("#5e5e5e");

            if (((PlaceholderTextBox) sender).IsFocused) return;

            DisplayPlaceholderText();
        }


        private void DisplayPlaceholderText() {
            skipTextChangedEvent = true;
            if (string.IsNullOrWhiteSpace(Text)) {
                Text = PlaceholderText;
                Foreground = Brushes.LightGray;
            }
            skipTextChangedEvent = false;
        }

        private void ClearPlaceholderText() {
            skipTextChangedEvent = true;

            Text = string.Empty;

            var converter = new BrushConverter();
            Foreground = (Brush) converter.ConvertFromString("#5e5e5e");

            skipTextChangedEvent = false;
        }
    }
}
