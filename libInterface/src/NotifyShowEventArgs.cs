/*
 * Carries what a notification needs: a header, message lines, a picture kind and a duration. The
 * picture kind is turned into an ImageLibrary bitmap only when Image is read.
 */
using System;
using System.Drawing;
using Notifications;

namespace libInterface
{
    /// <summary>
    /// The picture a notification shows
    /// </summary>
    public enum NotifyImages
    {
        /// <summary>
        /// The member names match the titles Info, Ok, Warning, Error and Question in StringTable.
        /// </summary>
        Info,
        Ok,
        Warning,
        Error,
        Question
    }

    /// <summary>
    /// A notification a plug-in asks its host to show for Duration milliseconds
    /// </summary>
    public class NotifyShowEventArgs : EventArgs
    {
        public string Header;
        public string[] Message;
        public NotifyImages ImageType;
        public int Duration;

        public NotifyShowEventArgs(string header, string[] message, NotifyImages image, int duration)
        {
            Header = header;
            Message = message;
            ImageType = image;
            Duration = duration;
        }

        /// <summary>
        /// Each read calls ImageLibrary again, choosing one getter per NotifyImages value.
        /// </summary>
        public Bitmap Image
        {
            get
            {
                switch (ImageType)
                {
                    case NotifyImages.Info:
                        return ImageLibrary.GetInfoBitmap();
                    case NotifyImages.Ok:
                        return ImageLibrary.GetOkBitmap();
                    case NotifyImages.Warning:
                        return ImageLibrary.GetWarningBitmap();
                    case NotifyImages.Error:
                        return ImageLibrary.GetErrorBitmap();
                    // Question falls to the default branch, and so does any value cast outside the
                    // enum, so such a value also shows the question picture.
                    default:
                        return ImageLibrary.GetQuestionBitmap();
                }
            }
        }
    }
}
