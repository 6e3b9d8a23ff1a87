/*
 * Groups the message types sent through the CommunityToolkit messenger. Types that carry a value
 * derive from ValueChangedMessage; the empty ones are pure signals that receivers match by type
 * alone.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace LandeLix.Helpers
{
    public class MessagingCenterHelper
    {
        /// <summary>
        /// Its value is a two-item list of start and finish times formatted as "h:mm tt", such as
        /// "9:05 AM"; an empty string marks the side that has no time yet.
        /// </summary>
        public class CreateTimeSheetMessage : ValueChangedMessage<List<string>>
        {
            public CreateTimeSheetMessage(List<string> times) : base(times)
            {

            }
        }

        /// <summary>
        /// Same list shape as the create message, but CheckInOutViewModel fills the untouched side
        /// from the existing record.
        /// </summary>
        public class UpdateTimeSheetMessage : ValueChangedMessage<List<string>>
        {
            public UpdateTimeSheetMessage(List<string> times) : base(times)
            {

            }
        }

        /// <summary>
        /// Sent by CheckInOutViewModel only when both the check-in ID and the new location ID are
        /// non-zero.
        /// </summary>
        public class UpdateTimeSheetLocationMessage
        {

        }

        public class UpdateCheckInMessage
        {

        }

        public class GetCheckInMessage
        {

        }

        public class ToggleLocationPermissionMessage
        {

        }

        public class LoadingMessage : ValueChangedMessage<bool>
        {
            public LoadingMessage(bool isLoading) : base(isLoading)
            {

            }
        }

        public class ErrorMessage : ValueChangedMessage<string>
        {
            public ErrorMessage(string error) : base(error)
            {

            }
        }

        public class ToggleDrawerMessage
        {

        }
    }
}
