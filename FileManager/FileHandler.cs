/*
 * Reads and writes ink strokes and writes raster images. Save writes strokes only in ISF, and Open
 * reads them back, turning a decoding failure into InvalidFileFormatException. Each Export
 * overload maps the format to a fresh encoder and takes one route: an element goes through
 * ExportElement, which renders it into a bitmap and hands that to SaveRenderTarget; a
 * RenderTargetBitmap goes straight to SaveRenderTarget; a BitmapSource goes to SaveBitmapSource.
 * Each encoder gets exactly one frame, and an unmapped format returns without touching the file.
 */
using System;
using System.IO;
using System.Security;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace FileManager
{
	public static class FileHandler
	{
		/// <summary>
		/// Returns without creating a file when strokes is null or the format is not Isf; otherwise
		/// FileMode.Create truncates any existing file before the strokes are written.
		/// </summary>
		public static void Save(string fileName, StrokeCollection strokes, SaveFormat saveFormat)
		{
			if (strokes == null)
			{
				return;
			}
			if (saveFormat != SaveFormat.Isf)
			{
				return;
			}
			using (FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
			{
				strokes.Save(fileStream);
			}
		}

		[SecurityCritical]
		public static void Export(string fileName, FrameworkElement frameworkElement, ExportFormat exportFormat)
		{
			// Png and PngWithTransparency get the same PngBitmapEncoder here. Tiff and any other
			// value fall to default, so no file is written.
			switch (exportFormat)
			{
			default:
				return;
			case ExportFormat.Png:
				FileHandler.ExportElement(fileName, frameworkElement, new PngBitmapEncoder());
				return;
			case ExportFormat.PngWithTransparency:
				FileHandler.ExportElement(fileName, frameworkElement, new PngBitmapEncoder());
				return;
			case ExportFormat.Jpeg:
				FileHandler.ExportElement(fileName, frameworkElement, new JpegBitmapEncoder());
				return;
			case ExportFormat.Bmp:
				FileHandler.ExportElement(fileName, frameworkElement, new BmpBitmapEncoder());
				return;
			case ExportFormat.Gif:
				FileHandler.ExportElement(fileName, frameworkElement, new GifBitmapEncoder());
				return;
			}
		}

		[SecurityPermission(SecurityAction.InheritanceDemand, UnmanagedCode = true)]
		[SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
		public static void Export(string fileName, RenderTargetBitmap renderTargetBitmap, ExportFormat exportFormat)
		{
			// Uses the same mapping as the element overload; Tiff is not handled and writes
			// nothing.
			switch (exportFormat)
			{
			default:
				return;
			case ExportFormat.Png:
				FileHandler.SaveRenderTarget(fileName, renderTargetBitmap, new PngBitmapEncoder());
				return;
			case ExportFormat.Jpeg:
				FileHandler.SaveRenderTarget(fileName, renderTargetBitmap, new JpegBitmapEncoder());
				return;
			case ExportFormat.Bmp:
				FileHandler.SaveRenderTarget(fileName, renderTargetBitmap, new BmpBitmapEncoder());
				return;
			case ExportFormat.PngWithTransparency:
				FileHandler.SaveRenderTarget(fileName, renderTargetBitmap, new PngBitmapEncoder());
				return;
			case ExportFormat.Gif:
				FileHandler.SaveRenderTarget(fileName, renderTargetBitmap, new GifBitmapEncoder());
				return;
			}
		}

		public static StrokeCollection Open(string fileName)
		{
			// The stream is disposed once the constructor returns or throws, so the returned
			// collection keeps no hold on the file.
			using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
			{
				try
				{
					return new StrokeCollection(fileStream);
				}
				catch (ArgumentException ex)
				{
					// The file stream is readable and seekable, so StrokeCollection(Stream) rejects it
					// only for content it cannot decode, whatever parameter name it reports; that
					// becomes InvalidFileFormatException.
					throw new InvalidFileFormatException("Invalid file format. StrokeCollection text: " + ex.Message, ex);
				}
			}
		}

		[SecurityPermission(SecurityAction.InheritanceDemand, UnmanagedCode = true)]
		[SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
		private static void ExportElement(string fileName, FrameworkElement element, BitmapEncoder encoder)
		{
			// The casts truncate the layout size, so an element 200.7 by 100.4 units wide becomes
			// a 200 by 100 pixel bitmap.
			int height = (int)element.ActualHeight;
			int width = (int)element.ActualWidth;
			// Measuring and arranging at the origin at that size lays the element out at its own
			// top-left corner, so it is drawn inside the bitmap rather than offset by its position
			// in its parent.
			element.Measure(new Size(width, height));
			element.Arrange(new Rect(default(Point), new Point(width, height)));
			// At 96 DPI one pixel equals one device-independent unit, so the bitmap's pixel size
			// matches the truncated layout size.
			RenderTargetBitmap renderTargetBitmap = new RenderTargetBitmap(width, height, 96.0, 96.0, PixelFormats.Pbgra32);
			renderTargetBitmap.Render(element);
			FileHandler.SaveRenderTarget(fileName, renderTargetBitmap, encoder);
		}

		[SecurityPermission(SecurityAction.InheritanceDemand, UnmanagedCode = true)]
		[SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
		private static void SaveRenderTarget(string fileName, RenderTargetBitmap renderTargetBitmap, BitmapEncoder encoder)
		{
			// The frame is built before File.Create, which overwrites any existing file of that
			// name.
			encoder.Frames.Add(BitmapFrame.Create(renderTargetBitmap));
			using (FileStream fileStream = File.Create(fileName))
			{
				encoder.Save(fileStream);
			}
		}

		[SecurityPermission(SecurityAction.InheritanceDemand, UnmanagedCode = true)]
		[SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
		private static void SaveBitmapSource(string fileName, BitmapSource bitmapSource, BitmapEncoder encoder)
		{
			// File.Create truncates an existing file before the frame is added and encoded.
			using (FileStream fileStream = File.Create(fileName))
			{
				encoder.Frames.Add(BitmapFrame.Create(bitmapSource));
				encoder.Save(fileStream);
			}
		}

		[SecurityPermission(SecurityAction.InheritanceDemand, UnmanagedCode = true)]
		[SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
		public static void Export(string fileName, BitmapSource bitmapSource, ExportFormat exportFormat)
		{
			// This is the only overload that maps Tiff; any unmapped value returns without
			// writing.
			switch (exportFormat)
			{
			default:
				return;
			case ExportFormat.Png:
				FileHandler.SaveBitmapSource(fileName, bitmapSource, new PngBitmapEncoder());
				return;
			case ExportFormat.PngWithTransparency:
				FileHandler.SaveBitmapSource(fileName, bitmapSource, new PngBitmapEncoder());
				return;
			case ExportFormat.Jpeg:
				FileHandler.SaveBitmapSource(fileName, bitmapSource, new JpegBitmapEncoder());
				return;
			case ExportFormat.Bmp:
				FileHandler.SaveBitmapSource(fileName, bitmapSource, new BmpBitmapEncoder());
				return;
			case ExportFormat.Gif:
				FileHandler.SaveBitmapSource(fileName, bitmapSource, new GifBitmapEncoder());
				return;
			case ExportFormat.Tiff:
				FileHandler.SaveBitmapSource(fileName, bitmapSource, new TiffBitmapEncoder());
				return;
			}
		}
	}
}
