using System.Drawing;
namespace BelreTo.Controls;

/// <summary>
/// One image handed on by TwImagePageView.OnAddSelected; GetImage loads or renders it.
/// </summary>
public interface IImageInfo
{
	Image GetImage();
}
