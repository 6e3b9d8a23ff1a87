/*
 * Shows a brief coloured popup message near the top of the app's first window and clears it after
 * two seconds. ShowSuccess and ShowError set an optional size and a green or red background on the
 * bound view model, then ShowMessage centers and opens popupLayout and starts DismissMessage. A
 * shared CancellationTokenSource lets each new message cancel the previous pending dismissal, so
 * the latest message stays for its full two seconds. Exceptions in every method are caught and
 * ignored.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.Controls.Xaml;
using QuataTix.ViewModels.CustomElements;

namespace QuataTix.Views.CustomElements
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessageBoxView : ContentView
    {
        MessageBoxViewModel _viewModel;
        CancellationTokenSource _dismiss;
        public MessageBoxView()
        {
            InitializeComponent();
            _viewModel = new();
            BindingContext = _viewModel;
        }

        public void ShowSuccess(string message, int height = 0, int width = 0)
        {
            try
            {
                // A zero height or width keeps the size from an earlier call, since the same view
                // model is reused.
                if (height != 0)
                {
                    _viewModel.HeightRequest = height;
                }
                if (width != 0)
                {
                    _viewModel.WidthRequest = width;
                }
                _viewModel.BackgroundColor = Colors.Green;
                ShowMessage(message);
            }
            catch (Exception)
            {
                ;
            }
        }

        public void ShowError(string message, int height = 0, int width = 0)
        {
            try
            {
                if (height != 0)
                {
                    _viewModel.HeightRequest = height;
                }
                if (width != 0)
                {
                    _viewModel.WidthRequest = width;
                }
                _viewModel.BackgroundColor = Colors.Red;
                ShowMessage(message);
            }
            catch (Exception)
            {
                ;
            }
        }

        void ShowMessage(string message)
        {
            try
            {
                // Returns without showing anything when there is no application or no window.
                var window = Microsoft.Maui.Controls.Application.Current?.Windows.FirstOrDefault();
                if (window == null)
                {
                    return;
                }
                
                double totalWidth = window.Width;
                
                // collect measurements and calculations
                double popupWidth = popupLayout.WidthRequest;
                
                // calculate X position to center the popup
                double xPosition = (totalWidth - popupWidth) / 2;
                if (xPosition < 0)
                {
                    xPosition = 0;
                }
                
                // show the Popup
                popupLayout.Show(xPosition, 10);
                
                _viewModel.Message = message;
                DismissMessage();
            }
            catch (Exception)
            {
                ;
            }
        }

        async void DismissMessage()
        {
            try
            {
                // simply delay 2 seconds, unless a newer message takes over
                _dismiss?.Cancel();
                _dismiss = new CancellationTokenSource();
                await Task.Delay(2000, _dismiss.Token);

                _viewModel.Message = "";
                popupLayout.Dismiss();
            }
            catch (Exception)
            {
                ;
            }
        }
    }
}
