/*
 * Bindable receipt file. Setting Content stores the bytes, raises PropertyChanged for "Content"
 * and then assigns Source an image built from those bytes. That assignment raises its own "Source"
 * notification, so one Content change produces two events in that order.
 */
using System.ComponentModel;

namespace QuataTix.Models
{
    public class ReceiptFileModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public string Name { get; set; }

        private byte[] _content;
        public byte[] Content
        {
            get { return this._content; }
            set
            {
                // Arrays are compared by reference, so changing bytes inside the same array and
                // setting it again neither notifies nor rebuilds Source.
                if (this._content != value)
                {
                    this._content = value;

                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Content"));

                    // The factory makes a fresh MemoryStream each time the image asks for one, so
                    // the source can be read more than once. It captures value, and a null value
                    // makes MemoryStream throw ArgumentNullException when the stream is requested.
                    Source = ImageSource.FromStream(() => {
                        return new MemoryStream(value);
                    });
                }
            }
        }

        private ImageSource _source;
        public ImageSource Source
        {
            get { return this._source; }
            set
            {
                // Reference comparison here too, so assigning the same ImageSource instance again
                // raises nothing.
                if (this._source != value)
                {
                    this._source = value;

                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Source"));
                }
            }
        }
    }
}
