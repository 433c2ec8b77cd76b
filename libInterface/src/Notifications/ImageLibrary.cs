using Localization;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace Notifications
{
	[DebuggerNonUserCode]
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
	internal class ImageLibrary
	{
		private static ResourceManager resourceManager;

		private static CultureInfo resourceCulture;

		internal ImageLibrary()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get
			{
				return ImageLibrary.resourceCulture;
			}
			set
			{
				ImageLibrary.resourceCulture = value;
			}
		}

		internal static Bitmap GetInfoBitmap()
		{
			object @object = ImageLibrary.ResourceManager.GetObject(StringTable.GetString362(), ImageLibrary.resourceCulture);
			return (Bitmap)@object;
		}

		internal static Bitmap GetOkBitmap()
		{
			object @object = ImageLibrary.ResourceManager.GetObject(StringTable.GetString363(), ImageLibrary.resourceCulture);
			return (Bitmap)@object;
		}

		internal static Bitmap GetWarningBitmap()
		{
			object @object = ImageLibrary.ResourceManager.GetObject(StringTable.GetString364(), ImageLibrary.resourceCulture);
			return (Bitmap)@object;
		}

		internal static Bitmap GetErrorBitmap()
		{
			object @object = ImageLibrary.ResourceManager.GetObject(StringTable.GetString365(), ImageLibrary.resourceCulture);
			return (Bitmap)@object;
		}

		internal static Bitmap GetQuestionBitmap()
		{
			object @object = ImageLibrary.ResourceManager.GetObject(StringTable.GetString366(), ImageLibrary.resourceCulture);
			return (Bitmap)@object;
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (ImageLibrary.resourceManager == null)
				{
					ImageLibrary.resourceManager = new ResourceManager("Notifications.ImageLibrary", typeof(ImageLibrary).Assembly);
				}
				return ImageLibrary.resourceManager;
			}
		}
	}
}
