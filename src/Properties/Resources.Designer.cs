using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;

namespace BelreTo.Properties
{
  [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
  [DebuggerNonUserCode]
  internal class Resources
  {
    private static ResourceManager resourceMan;
    private static CultureInfo resourceCulture;

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal Resources()
    {
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static ResourceManager ResourceManager
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        if (resourceMan == null)
          resourceMan = new ResourceManager("BelreTo.Properties.Resources", typeof (Resources).Assembly);
        return resourceMan;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static CultureInfo Culture
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => resourceCulture;
      [MethodImpl(MethodImplOptions.NoInlining)] set => resourceCulture = value;
    }

    internal static Bitmap AddImage
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => (Bitmap) ResourceManager.GetObject("AddImage", resourceCulture);
    }

    internal static Bitmap AddImageButtonHover
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => (Bitmap) ResourceManager.GetObject("AddImageButtonHover", resourceCulture);
    }

    internal static Bitmap CheckBoxChecked
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => (Bitmap) ResourceManager.GetObject("CheckBoxChecked", resourceCulture);
    }

    internal static Bitmap CheckBoxCheckedPressed
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => (Bitmap) ResourceManager.GetObject("CheckBoxCheckedPressed", resourceCulture);
    }

    internal static Bitmap DropDownArrow
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => (Bitmap) ResourceManager.GetObject("DropDownArrow", resourceCulture);
    }

    internal static string editSelectedItem
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => ResourceManager.GetString("editSelectedItem", resourceCulture);
    }

    internal static Bitmap EditorIcon
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => (Bitmap) ResourceManager.GetObject("EditorIcon", resourceCulture);
    }

    internal static Bitmap FormButtonBack
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => (Bitmap) ResourceManager.GetObject("FormButtonBack", resourceCulture);
    }

    internal static Bitmap FormButtonCloseMouseOver
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => (Bitmap) ResourceManager.GetObject("FormButtonCloseMouseOver", resourceCulture);
    }

    internal static Bitmap FormButtonMenu
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => (Bitmap) ResourceManager.GetObject("FormButtonMenu", resourceCulture);
    }

    internal static Bitmap FormButtonMinimizeMaximize
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => (Bitmap) ResourceManager.GetObject("FormButtonMinimizeMaximize", resourceCulture);
    }

    internal static Bitmap FormButtonMinimizeToTaskbar
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => (Bitmap) ResourceManager.GetObject("FormButtonMinimizeToTaskbar", resourceCulture);
    }

    internal static Bitmap FromButtonClose
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => (Bitmap) ResourceManager.GetObject("FromButtonClose", resourceCulture);
    }

    internal static Bitmap FromButtonMinimizeMaximizeMouseOver
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => (Bitmap) ResourceManager.GetObject("FromButtonMinimizeMaximizeMouseOver", resourceCulture);
    }

    internal static Bitmap FromButtonMinimizeToTaskbarMouseOver
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => (Bitmap) ResourceManager.GetObject("FromButtonMinimizeToTaskbarMouseOver", resourceCulture);
    }

    internal static Bitmap ImageZoomIn
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => (Bitmap) ResourceManager.GetObject("ImageZoomIn", resourceCulture);
    }

    internal static Bitmap ImageZoomInOver
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => (Bitmap) ResourceManager.GetObject("ImageZoomInOver", resourceCulture);
    }

    internal static Bitmap ImageZoomOut
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => (Bitmap) ResourceManager.GetObject("ImageZoomOut", resourceCulture);
    }

    internal static Bitmap importMenuArrowLeft
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => (Bitmap) ResourceManager.GetObject("importMenuArrowLeft", resourceCulture);
    }

    internal static Bitmap importMenuArrowLeftHover
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => (Bitmap) ResourceManager.GetObject("importMenuArrowLeftHover", resourceCulture);
    }

    internal static Bitmap importMenuArrowRight
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => (Bitmap) ResourceManager.GetObject("importMenuArrowRight", resourceCulture);
    }

    internal static Bitmap importMenuArrowRightHover
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => (Bitmap) ResourceManager.GetObject("importMenuArrowRightHover", resourceCulture);
    }

    internal static Bitmap importMenuEdit
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => (Bitmap) ResourceManager.GetObject("importMenuEdit", resourceCulture);
    }

    internal static Bitmap importMenuEditHover
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => (Bitmap) ResourceManager.GetObject("importMenuEditHover", resourceCulture);
    }

    internal static Bitmap importMenuTrash
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => (Bitmap) ResourceManager.GetObject("importMenuTrash", resourceCulture);
    }

    internal static Bitmap importMenuTrashHover
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => (Bitmap) ResourceManager.GetObject("importMenuTrashHover", resourceCulture);
    }

    internal static Bitmap MessageBoxErrorIcon
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => (Bitmap) ResourceManager.GetObject("MessageBoxErrorIcon", resourceCulture);
    }

    internal static Bitmap MessageBoxInfoIcon
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => (Bitmap) ResourceManager.GetObject("MessageBoxInfoIcon", resourceCulture);
    }

    internal static Bitmap MessageBoxWarningIcon
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => (Bitmap) ResourceManager.GetObject("MessageBoxWarningIcon", resourceCulture);
    }

    internal static string moveSelectedItemLeft
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => ResourceManager.GetString("moveSelectedItemLeft", resourceCulture);
    }

    internal static string moveSelectedItemRight
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => ResourceManager.GetString("moveSelectedItemRight", resourceCulture);
    }

    internal static Bitmap NoImage
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => (Bitmap) ResourceManager.GetObject("NoImage", resourceCulture);
    }

    internal static Bitmap NumInputDown
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => (Bitmap) ResourceManager.GetObject("NumInputDown", resourceCulture);
    }

    internal static Bitmap NumInputUp
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => (Bitmap) ResourceManager.GetObject("NumInputUp", resourceCulture);
    }

    internal static string removeSelectedItems
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => ResourceManager.GetString("removeSelectedItems", resourceCulture);
    }

    internal static Bitmap RotateClockButton
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => (Bitmap) ResourceManager.GetObject("RotateClockButton", resourceCulture);
    }

    internal static Bitmap RotateClockwise
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => (Bitmap) ResourceManager.GetObject("RotateClockwise", resourceCulture);
    }

    internal static Bitmap RotateClockwiseHover
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => (Bitmap) ResourceManager.GetObject("RotateClockwiseHover", resourceCulture);
    }

    internal static Bitmap RotateClockwiseNoShadow
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => (Bitmap) ResourceManager.GetObject("RotateClockwiseNoShadow", resourceCulture);
    }

    internal static Bitmap RotateCounterClockButton
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => (Bitmap) ResourceManager.GetObject("RotateCounterClockButton", resourceCulture);
    }

    internal static Bitmap RotateCounterClockwise
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => (Bitmap) ResourceManager.GetObject("RotateCounterClockwise", resourceCulture);
    }

    internal static byte[] Segoe_UI
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => (byte[]) ResourceManager.GetObject("Segoe_UI", resourceCulture);
    }

    internal static Bitmap SideBarCamera
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => (Bitmap) ResourceManager.GetObject("SideBarCamera", resourceCulture);
    }

    internal static Bitmap SideBarSettings
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => (Bitmap) ResourceManager.GetObject("SideBarSettings", resourceCulture);
    }

    internal static string team_selectorDeleteRow
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => ResourceManager.GetString("team_selectorDeleteRow", resourceCulture);
    }

    internal static Bitmap Toggle_Off
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => (Bitmap) ResourceManager.GetObject("Toggle_Off", resourceCulture);
    }

    internal static Bitmap Toggle_On
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => (Bitmap) ResourceManager.GetObject("Toggle_On", resourceCulture);
    }

    internal static Bitmap TrackBarIndicator
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => (Bitmap) ResourceManager.GetObject("TrackBarIndicator", resourceCulture);
    }

    internal static Bitmap TrackBarIndicatorHover
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => (Bitmap) ResourceManager.GetObject("TrackBarIndicatorHover", resourceCulture);
    }

    internal static Bitmap TrackBarIndicatorPressed
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => (Bitmap) ResourceManager.GetObject("TrackBarIndicatorPressed", resourceCulture);
    }

    internal static string uiFormText
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => ResourceManager.GetString("uiFormText", resourceCulture);
    }

    internal static Bitmap ZoomInButton
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => (Bitmap) ResourceManager.GetObject("ZoomInButton", resourceCulture);
    }

    internal static Bitmap ZoomOutButton
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => (Bitmap) ResourceManager.GetObject("ZoomOutButton", resourceCulture);
    }
  }
}
