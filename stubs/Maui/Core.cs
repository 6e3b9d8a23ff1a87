// Stand-in for the MAUI Core value types and interfaces the app uses (Microsoft.Maui, Microsoft.Maui.Dispatching).
namespace Microsoft.Maui
{
    public interface IView { }
    public interface IApplication { IWindow CreateWindow(IActivationState activationState); }
    public interface IWindow { void Created(); }
    public interface IActivationState { }

    public struct Thickness
    {
        public double Left, Top, Right, Bottom;
        public Thickness(double uniform) : this(uniform, uniform, uniform, uniform) { }
        public Thickness(double horizontal, double vertical) : this(horizontal, vertical, horizontal, vertical) { }
        public Thickness(double left, double top, double right, double bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public static implicit operator Thickness(double uniform) => new Thickness(uniform);
    }

    public struct CornerRadius
    {
        public double TopLeft, TopRight, BottomLeft, BottomRight;
        public CornerRadius(double uniform) { TopLeft = TopRight = BottomLeft = BottomRight = uniform; }
        public static implicit operator CornerRadius(double uniform) => new CornerRadius(uniform);
    }

    public enum GridUnitType { Absolute, Star, Auto }

    public struct GridLength
    {
        public static readonly GridLength Auto = new GridLength(1, GridUnitType.Auto);
        public static readonly GridLength Star = new GridLength(1, GridUnitType.Star);
        public double Value { get; }
        public GridUnitType GridUnitType { get; }
        public GridLength(double value) : this(value, GridUnitType.Absolute) { }
        public GridLength(double value, GridUnitType type) { Value = value; GridUnitType = type; }
        public static implicit operator GridLength(double value) => new GridLength(value);
    }

    public enum TextAlignment { Start, Center, End, Justify }
    public enum LineBreakMode { NoWrap, WordWrap, CharacterWrap, HeadTruncation, TailTruncation, MiddleTruncation }
}

namespace Microsoft.Maui.Dispatching
{
    public interface IDispatcher
    {
        bool Dispatch(Action action);
    }

    /// <summary>The app's one dispatcher: actions run at once on the calling thread (nothing renders).</summary>
    public class Dispatcher : IDispatcher
    {
        static readonly Dispatcher current = new Dispatcher();
        static readonly List<Timer> timers = new List<Timer>();

        /// <summary>
        /// Every thread gets this same instance here, whereas MAUI gives null on a thread that has
        /// no dispatcher.
        /// </summary>
        public static IDispatcher GetForCurrentThread() => current;

        public bool Dispatch(Action action)
        {
            action();
            return true;
        }

        internal static void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ =>
            {
                if (!callback())
                {
                    timer.Dispose();
                    lock (timers) timers.Remove(timer);
                }
            }, null, interval, interval);
            lock (timers) timers.Add(timer);
        }
    }

    public static class DispatcherExtensions
    {
        /// <summary>
        /// The dispatcher argument is ignored and the callback runs on a thread-pool timer thread,
        /// not queued to the dispatcher's thread as in MAUI.
        /// </summary>
        public static void StartTimer(this IDispatcher dispatcher, TimeSpan interval, Func<bool> callback) => Dispatcher.StartTimer(interval, callback);
    }
}
