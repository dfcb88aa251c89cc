// Stand-in for ImageCircle.Forms.Plugin (not served here): a CircleImage is an Image.
using Xamarin.Forms;

namespace ImageCircle.Forms.Plugin.Abstractions
{
    public class CircleImage : Image
    {
    }
}
