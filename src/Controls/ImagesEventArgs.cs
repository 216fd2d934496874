/*
 * Two event-argument types, one carrying a list of IImageInfo entries and the other an image
 * count. Each stores its constructor argument and exposes it through a read-only property, and the
 * list is kept by reference rather than copied.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
namespace BelreTo.Controls;

public class ImagesEventArgs : EventArgs
{
	private List<IImageInfo> data;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ImagesEventArgs(List<IImageInfo> data)
	{
		this.data = data;
	}

	public List<IImageInfo> Data
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return data;
		}
	}
}
public class ImageCountEventArgs : EventArgs
{
	private int count;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ImageCountEventArgs(int count)
	{
		this.count = count;
	}

	public int Count
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return count;
		}
	}
}
