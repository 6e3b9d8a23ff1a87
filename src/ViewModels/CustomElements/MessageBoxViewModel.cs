/*
 * Holds the bindable state of a message box: text, background colour, visibility and requested
 * size. Every setter goes through SetProperty, which stores the value and raises PropertyChanged
 * with the property's name so bound views update.
 */
using System;
using System.ComponentModel;

namespace QuataTix.ViewModels.CustomElements
{
    public class MessageBoxViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public string Message
        {
            get => _message;
            set => SetProperty(ref _message, value);
        }

        public Color BackgroundColor
        {
            get => _backgroundColor;
            set => SetProperty(ref _backgroundColor, value);
        }

        public bool IsVisible
        {
            get => _isVisible;
            set => SetProperty(ref _isVisible, value);
        }

        public int HeightRequest
        {
            get => _heightRequest;
            set => SetProperty(ref _heightRequest, value);
        }

        public int WidthRequest
        {
            get => _widthRequest;
            set => SetProperty(ref _widthRequest, value);
        }

        private string _message = "";
        /// <summary>
        /// The defaults give an empty, hidden light-green box 200 wide and 60 high.
        /// </summary>
        private Color _backgroundColor = Colors.LightGreen;
        private bool _isVisible;
        private int _heightRequest = 60;
        private int _widthRequest = 200;

        /// <summary>
        /// Returns false and raises nothing when the new value equals the stored one by
        /// object.Equals, e.g. setting IsVisible to true twice notifies once; CallerMemberName
        /// supplies the calling property's name.
        /// </summary>
        private bool SetProperty<T>(ref T storage, T value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (object.Equals(storage, value))
            {
                return false;
            }

            storage = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        private void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
