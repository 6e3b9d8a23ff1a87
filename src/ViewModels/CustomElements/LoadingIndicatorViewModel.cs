/*
 * Holds the visible and running flags that the loading indicator's XAML binds to, and each setter
 * raises a change notification on every assignment, even an unchanged one.
 */
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace QuataTix.ViewModels.CustomElements
{
    public class LoadingIndicatorViewModel : BindableObject, INotifyPropertyChanged
    {
        private bool isVisible;
        private bool isRunning;


        // Getter and Setter
        public bool IsVisible
        {
            get => isVisible;
            set
            {
                isVisible = value;
                // The caller's member name supplies "IsVisible" as the changed property.
                OnPropertyChanged();
            }
        }

        public bool IsRunning
        {
            get => isRunning;
            set
            {
                isRunning = value;
                OnPropertyChanged();
            }
        }
    }
}
