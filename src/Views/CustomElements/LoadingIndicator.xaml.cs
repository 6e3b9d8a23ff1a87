/*
 * Wraps a loading indicator whose bindings read a private view model created in the constructor,
 * and Show and Dismiss switch both flags together while opening or closing the loadingIndicator
 * element.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using QuataTix.ViewModels.CustomElements;

namespace QuataTix.Views.CustomElements
{
    public partial class LoadingIndicator : ContentView
    {
        LoadingIndicatorViewModel _viewModel;
        public LoadingIndicator()
        {
            InitializeComponent();
            _viewModel = new();
            // The XAML bindings resolve against this view model.
            BindingContext = _viewModel;
        }

        public void Show()
        {
            _viewModel.IsVisible = true;
            _viewModel.IsRunning = true;
            loadingIndicator.Show(false);
        }

        public void Dismiss()
        {
            _viewModel.IsVisible = false;
            _viewModel.IsRunning = false;
            loadingIndicator.IsOpen = false;
        }
    }
}
