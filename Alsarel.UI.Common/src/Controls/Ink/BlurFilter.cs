/*
 * Blurs 32-bit ARGB pixel buffers of WriteableBitmaps, each int holding alpha, red, green and blue
 * from the high byte down. The Gaussian blur is separable: CalculateGaussianKernel builds a
 * normalized 1-D kernel, a horizontal pass writes into a scratch buffer stored transposed, and a
 * vertical pass reads that buffer column by column and writes the row-major result. Alpha is
 * premultiplied while reading the first pass and divided back out after the second, using
 * BlurPixel or inline float accumulators. Convolute2 applies a full 2-D kernel such as those from
 * CalculateGaussianKernel2, CalculateGaussianKernel3 or CalculateBoxKernel. The box blurs keep a
 * running window sum per row or column and overwrite the bitmap in place.
 */
namespace Alsarel.UI.Common.Controls.Ink
{
	using System;
	using System.Windows;
	using System.Windows.Media.Imaging;
	#region Implementation

	/// <summary>
	/// Stateless collection of static blur routines; every method works only on the buffers and
	/// arguments passed in.
	/// </summary>
	public class BlurFilter
	{
		#region Gausian Blur
		/// <summary>
		/// Keeps a channel value in 0..255 so it fits its 8 bits when shifted into the packed ARGB
		/// int; for example 300 becomes 255 and -4 becomes 0.
		/// </summary>
		public static int ClampPixel(int value)
		{
			if (value > 255)
				return 255;
			if (value < 0)
				return 0;
			return value;
		}

		/// <summary>
		/// Builds a fresh kernel on every call; use the kernel overload to reuse one kernel across
		/// many images.
		/// </summary>
		public static WriteableBitmap GaussianBlur(WriteableBitmap image, float radius)
		{
			float[] kernel = CalculateGaussianKernel(radius);
			return Convolute(kernel, image);
		}

		/// <summary>
		/// Same as the radius overload but with a caller-supplied 1-D kernel, which must have odd
		/// length because Convolute indexes it symmetrically around Length/2.
		/// </summary>
		public static WriteableBitmap GaussianBlur(WriteableBitmap image, float[] kernel)
		{
			return Convolute(kernel, image);
		}

		/// <summary>
		/// Returns a new image and leaves the input untouched: the clone receives the final pixels,
		/// while blurredImage only serves as the transposed scratch buffer between the two passes.
		/// </summary>
		public static unsafe WriteableBitmap Convolute(float[] kernel, WriteableBitmap inputImage)
		{
			var width = inputImage.PixelWidth;
			var height = inputImage.PixelHeight;
			var blurredImage = BitmapFactory.New(width, height);
			// The clone is written by the vertical pass, so the caller's bitmap keeps its pixels.
			var cleanUpImage = inputImage.Clone();
			using (var srcContext = cleanUpImage.GetBitmapContext())
			using (var dstContext = blurredImage.GetBitmapContext())
			{
				var pSrc = srcContext.Pixels;
				var pDst = dstContext.Pixels;

				// Apply horizontal convolution for each pixel in the image.
				var kernelSize = kernel.GetLength(0) / 2;
				// One accumulator is reused for every pixel and reset by Clear before each kernel
				// sweep.
				var currentBlurPixel = new BlurPixel();
				for (var y = 0; y < height; y++)
				{
					// The horizontal result is stored transposed: pixel (x, y) lands at x*height +
					// y, so with width 4 and height 3 pixel (2, 1) goes to index 7, and each image
					// column becomes a contiguous run for the vertical pass.
					var dstIndex = y;
					var srcYIndex = y * width;
					for (var x = 0; x < width; x++)
					{
						currentBlurPixel.Clear();
						var kernelIndex = kernelSize;

						// Using the kernel size will go from -kernel.Length/2 to  kernel.Length/2
						for (var i = -kernelSize; i <= kernelSize; i++)
						{
							var kernelFactor = kernel[kernelIndex + i];
							// Zero weights are skipped; CalculateGaussianKernel zeroes taps
							// farther than the radius, so this avoids useless reads.
							if (kernelFactor == 0)
								continue;

							// Clamp pixel to the width of the image.
							var applyOnPixelIndex = x + i;
							if (applyOnPixelIndex < 0)
								applyOnPixelIndex = 0;
							else if (applyOnPixelIndex >= width)
								applyOnPixelIndex = width - 1;

							// true premultiplies each channel by alpha/255 while accumulating, so
							// fully transparent pixels add no color to their neighbours.
							currentBlurPixel.AddBlurValue(pSrc[srcYIndex + applyOnPixelIndex], kernelFactor, true);
						}
						pDst[dstIndex] = currentBlurPixel.GetIntPixel();
						dstIndex += height;
					}
				}

				// Apply vertical convulation and get the final pixel values after unpremultiplying
				for (var x = 0; x < width; x++)
				{
					var dstIndex = x;
					// Column x of the image starts at x*height in the transposed scratch buffer,
					// so neighbours above and below are adjacent entries.
					var dstXIndex = x * height;
					for (var y = 0; y < height; y++)
					{
						currentBlurPixel.Clear();
						var kernelIndex = kernelSize;

						// Using the kernel size will go from -kernel.Length/2 to  kernel.Length/2
						for (var i = -kernelSize; i <= kernelSize; i++)
						{
							var kernelFactor = kernel[kernelIndex + i];
							if (kernelFactor == 0)
								continue;

							// Clamp pixel to the height of the image.
							var applyOnPixelIndex = y + i;
							if (applyOnPixelIndex < 0)
								applyOnPixelIndex = 0;
							else if (applyOnPixelIndex >= height)
								applyOnPixelIndex = height - 1;

							// false because the scratch values were already premultiplied by the
							// horizontal pass.
							currentBlurPixel.AddBlurValue(pDst[dstXIndex + applyOnPixelIndex], kernelFactor, false);
						}
						// Divides the color sums back by alpha; see BlurPixel for the arithmetic.
						currentBlurPixel.PremultiplyAlpha();
						// dstIndex starts at x and advances by width, writing the clone in normal
						// row-major order.
						pSrc[dstIndex] = currentBlurPixel.GetIntPixel();
						dstIndex += width;
					}
				}
			}
			return cleanUpImage;
		}

		/// <summary>
		/// Pointer form of the same two-pass blur: inPixels is read by the horizontal pass and then
		/// overwritten with the result, and outPixels must hold width*height ints as transposed
		/// scratch.
		/// </summary>
		public static unsafe void Convolute(float[] kernel, int* inPixels, int* outPixels, int width, int height)
		{
			var size = kernel.GetLength(0);
			var radius = size / 2;

			for (var y = 0; y < height; y++)
			{
				int index = y, ioffset = y * width;
				for (var x = 0; x < width; x++)
				{
					float r = 0, g = 0, b = 0, a = 0;
					var col = radius;

					for (var k = -radius; k <= radius; k++)
					{
						// get kernel value at [col]
						var f = kernel[col + k];
						if (f != 0)
						{
							var ix = x + k;
							if (ix < 0) ix = 0;
							else if (ix >= width) ix = width - 1;

							var rgb = inPixels[ioffset + ix];
							var pa = (rgb >> 24) & 0xff;
							var pr = (rgb >> 16) & 0xff;
							var pg = (rgb >> 8) & 0xff;
							var pb = rgb & 0xff;

							// 0.003921569 is about 1/255, so for alpha 128 and red 200 the
							// premultiplied red is (int)(200*0.502) = 100.
							var f2 = pa * 0.003921569f;

							pr = (int)(pr * f2);
							pg = (int)(pg * f2);
							pb = (int)(pb * f2);

							a += f * (pa);
							r += f * (pr);
							g += f * (pg);
							b += f * (pb);
						}
					}

					// Adding 0.5 before the int cast rounds the non-negative sums to the nearest
					// integer before clamping.
					var ba = ClampPixel((int)(a + 0.5));
					var br = ClampPixel((int)(r + 0.5));
					var bg = ClampPixel((int)(g + 0.5));
					var bb = ClampPixel((int)(b + 0.5));
					outPixels[index] = (ba << 24) | (br << 16) | (bg << 8) | bb;
					// Advancing by height writes the row transposed, as in the bitmap overload.
					index += height;
				}
			}

			for (var x = 0; x < width; x++)
			{
				int index = x, joffset = x * height;
				for (var y = 0; y < height; y++)
				{
					float r = 0, g = 0, b = 0, a = 0;
					var row = radius;

					for (var k = -radius; k <= radius; k++)
					{
						var f = kernel[row + k];
						if (f != 0)
						{
							var iy = y + k;

							if (iy < 0) iy = 0;
							else if (iy >= height) iy = height - 1;

							var rgb = outPixels[joffset + iy];
							var pa = (rgb >> 24) & 0xff;
							var pr = (rgb >> 16) & 0xff;
							var pg = (rgb >> 8) & 0xff;
							var pb = rgb & 0xff;

							a += f * (pa);
							r += f * (pr);
							g += f * (pg);
							b += f * (pb);
						}
					}

					// Undoes the premultiply: alpha 128 with red 100 gives 100*255/128 = 199.2,
					// rounded to 199; alpha 0 is skipped to avoid dividing by zero, and 255 would
					// only multiply by 1.
					if (a != 0 && a != 255)
					{
						var f = 255f / a;
						r *= f;
						g *= f;
						b *= f;
					}

					var fa = ClampPixel((int)(a + 0.5));
					var fr = ClampPixel((int)(r + 0.5));
					var fg = ClampPixel((int)(g + 0.5));
					var fb = ClampPixel((int)(b + 0.5));

					// calculate output RGBA value in [targetPixels] at [index]
					inPixels[index] = (fa << 24) | (fr << 16) | (fg << 8) | fb;
					// The vertical pass writes row-major back into inPixels, so the caller's input
					// buffer holds the blurred image when the method returns.
					index += width;
				}
			}
		}

		/// <summary>
		/// Both passes of the separable blur with switches: bPremultiplyAlpha controls
		/// premultiplying on the horizontal read, bUnpremultiply the division after the vertical
		/// sum, and bUseAlpha false forces every output alpha to 255.
		/// </summary>
		public static unsafe void ConvolutePass1(float[] kernel, int* inPixels, int* outPixels, int width, int height,
			bool bUseAlpha, bool bPremultiplyAlpha, bool bUnpremultiply)
		{
			// calculate kernel length
			var size = kernel.GetLength(0);

			// calculate half; radius
			var radius = size/2;

			for (var y = 0; y < height; y++)
			{
				int index = y, ioffset = y*width;
				for (var x = 0; x < width; x++)
				{
					float r = 0, g = 0, b = 0, a = 0;
					var col = radius;

					for (var k = -radius; k <= radius; k++)
					{
						// get kernel value at [col]
						var f = kernel[col + k];

						// check if inside 
						if (f != 0)
						{
							// calculate virtual x
							var ix = x + k;

							// check bounds of kernel
							if (ix < 0) ix = 0;

							// otherwise the last pixel at [width-1]
							else if (ix >= width) ix = width - 1;

							// opaque ARGB color from input pixels.
							var rgb = inPixels[ioffset + ix];

							// separate channels
							var pa = (rgb >> 24) & 0xff;
							var pr = (rgb >> 16) & 0xff;
							var pg = (rgb >> 8) & 0xff;
							var pb = rgb & 0xff;

							// check if need to pre-multiply alpha
							if (bPremultiplyAlpha)
							{
								// Same premultiply as in Convolute: each color channel is scaled
								// by alpha/255 and truncated to an int.
								var f2 = pa*0.003921569f;

								pr = (int) (pr*f2);
								pg = (int) (pg*f2);
								pb = (int) (pb*f2);
							}

							// calculate to accumulated averages
							a += f*pa;
							r += f*pr;
							g += f*pg;
							b += f*pb;
						}
					}

					// make sure the feature is enabled
					var ba = bUseAlpha ? ClampPixel((int) (a + 0.5)) : 255;

					// clamp to 0..255
					var br = ClampPixel((int) (r + 0.5));

					// clamp to 0..255
					var bg = ClampPixel((int) (g + 0.5));

					// clamp to 0..255
					var bb = ClampPixel((int) (b + 0.5));

					// compose ARGB value
					outPixels[index] = (ba << 24) | (br << 16) | (bg << 8) | bb;

					// move to next row
					index += height;
				}
			}

			for (var x = 0; x < width; x++)
			{
				int index = x, joffset = x*height;
				for (var y = 0; y < height; y++)
				{
					float r = 0, g = 0, b = 0, a = 0;
					var row = radius;

					for (var k = -radius; k <= radius; k++)
					{
						var f = kernel[row + k];
						if (f != 0)
						{
							var iy = y + k;
							if (iy < 0) iy = 0;
							else if (iy >= height) iy = height - 1;

							var rgb = outPixels[joffset + iy];
							var pa = (rgb >> 24) & 0xff;
							var pr = (rgb >> 16) & 0xff;
							var pg = (rgb >> 8) & 0xff;
							var pb = rgb & 0xff;

							a += f*pa;
							r += f*pr;
							g += f*pg;
							b += f*pb;
						}
					}
					float f2;

					// Only meaningful when the horizontal pass premultiplied; otherwise the sums
					// are already plain colors.
					if (bUnpremultiply && a != 0 && a != 255)
					{
						f2 = 255f/a;
						r *= f2;
						g *= f2;
						b *= f2;
					}

					// With bUseAlpha false the accumulated alpha is discarded and the pixel is
					// written fully opaque.
					var fa = bUseAlpha ? ClampPixel((int) (a + 0.5)) : 255;
					var fr = ClampPixel((int) (r + 0.5));
					var fg = ClampPixel((int) (g + 0.5));
					var fb = ClampPixel((int) (b + 0.5));

					inPixels[index] = (fa << 24) | (fr << 16) | (fg << 8) | fb;
					index += width;
				}
			}
		}

		/// <summary>
		/// Second pass - apply horizontal convolution pass + RGB to output
		/// </summary>
		/// <param name="kernel">Gaussian kernel</param>
		/// <param name="inPixels">Input pixels</param>
		/// <param name="outPixels">Output pixels</param>
		/// <param name="width">Image's width</param>
		/// <param name="height">Image's height</param>
		/// <param name="bUseAlpha">Enable alpha output</param>
		/// <param name="bPremultiplyAlpha">Enable pre-multiplied alpha processing</param>
		/// <param name="bUnpremultiply">Enable output unpremultiplication</param>
		public static unsafe void ConvolutePass2(float[] kernel, int* inPixels, int* outPixels, int width, int height,
			bool bUseAlpha, bool bPremultiplyAlpha, bool bUnpremultiply)
		{
			// calculate kernel length
			var size = kernel.GetLength(0);

			// calculate half; radius
			var radius = size/2;

			// Performs only the horizontal pass, with no premultiply on read, leaving inPixels
			// unchanged and writing outPixels transposed (x*height + y).
			for (var y = 0; y < height; y++)
			{
				int index = y, ioffset = y*width;
				for (var x = 0; x < width; x++)
				{
					float r = 0, g = 0, b = 0, a = 0;
					var col = radius;

					for (var k = -radius; k <= radius; k++)
					{
						var f = kernel[col + k];
						if (f != 0)
						{
							var ix = x + k;
							if (ix < 0) ix = 0;
							else if (ix >= width) ix = width - 1;

							var rgb = inPixels[ioffset + ix];
							var pa = (rgb >> 24) & 0xff;
							var pr = (rgb >> 16) & 0xff;
							var pg = (rgb >> 8) & 0xff;
							var pb = rgb & 0xff;

							// Channels are summed as read, so the input is treated as already
							// premultiplied when bUnpremultiply is set.
							a += f*pa;
							r += f*pr;
							g += f*pg;
							b += f*pb;
						}
					}

					if (bUnpremultiply && a != 0 && a != 255)
					{
						var f = 255f/a;
						r *= f;
						g *= f;
						b *= f;
					}

					var fa = bUseAlpha ? ClampPixel((int) (a + 0.5)) : 255;
					var fr = ClampPixel((int) (r + 0.5));
					var fg = ClampPixel((int) (g + 0.5));
					var fb = ClampPixel((int) (b + 0.5));

					outPixels[index] = (fa << 24) | (fr << 16) | (fg << 8) | fb;
					index += height;
				}
			}
		}

		/// <summary>
		/// Direct 2-D convolution into a new bitmap: every output pixel sums kernel-weighted
		/// neighbours with edge coordinates clamped, costing kernel rows times columns reads per
		/// pixel, while bmp is only read.
		/// </summary>
		public static unsafe WriteableBitmap Convolute2(WriteableBitmap bmp, double[,] kernel, double factor = 1, int bias = 0)
		{
			using (var srcContext = bmp.GetBitmapContext(ReadWriteMode.ReadOnly))
			{
				var width = srcContext.Width;
				var height = srcContext.Height;
				var blurredImage = BitmapFactory.New(width, height);
				using (var dstContext = blurredImage.GetBitmapContext())
				{
					var pSrc = srcContext.Pixels;
					var pDst = dstContext.Pixels;

					double r = 0;
					double g = 0;
					double b = 0;
					var xUpperBound = kernel.GetUpperBound(0) + 1;
					var yUpperBound = kernel.GetUpperBound(1) + 1;
					// For a 3x3 kernel both halves are 1, so offsets run from -1 to 1 around each
					// pixel.
					var xMid = yUpperBound >> 1;
					var yMid = xUpperBound >> 1;
					var dstArrayIndex = 0;
					{
						for (var y = 0; y < height; y++)
						{
							for (var x = 0; x < width; x++)
							{
								// Sums are reset per pixel; alpha is not accumulated because the
								// output is always written opaque.
								r = 0;
								g = 0;
								b = 0;

								for (var y1 = -xMid; y1 <= xMid; y1++)
								{
									var ky1 = y1 + x;
									// Clamping repeats edge pixels, so a pixel at x = 0 with
									// offset -1 samples x = 0 again.
									if (ky1 < 0) ky1 = 0;
									else if (ky1 >= width) ky1 = width - 1;

									for (var x1 = -yMid; x1 <= yMid; x1++)
									{
										// clamp image
										var kx1 = x1 + y;
										if (kx1 < 0) kx1 = 0;
										else if (kx1 >= height) kx1 = height - 1;

										// Source is row-major: kx1 is the clamped row and ky1 the
										// clamped column.
										var color = pSrc[kx1*width + ky1];
										var weight = kernel[x1 + xMid, y1 + yMid];

										// add to colors
										r += ((color >> 16) & 0xFF)*weight;
										g += ((color >> 8) & 0xFF)*weight;
										b += ((color) & 0xFF)*weight;
									}
								}

								// divide by the factor
								r = (factor*r) + bias;
								// Each channel becomes factor*sum + bias; CalculateBoxKernel
								// weights sum to length*length, so averaging with them needs
								// factor 1/(length*length).
								g = (factor*g) + bias;
								b = (factor*b) + bias;

								// clamp to 0..255 bounds
								r = (r > 255 ? 255 : (r < 0 ? 0 : r));
								// After clamping, the (byte) casts at the write drop the fraction,
								// so 127.9 is stored as 127.
								g = (g > 255 ? 255 : (g < 0 ? 0 : g));
								b = (b > 255 ? 255 : (b < 0 ? 0 : b));

								// write back new value
								pDst[dstArrayIndex++] = (unchecked((int) 0xff000000)) |
								                        ((((byte) (b))) | (((byte) (g)) << 8) | (((byte) (r)) << 16));
							}
						}
					}
				}
				// Returns the new bitmap; the using block releases the read-only context of bmp.
				return blurredImage;
			}
		}

		/// <summary>
		/// Calculate gaussian kernel
		/// </summary>
		/// <param name="radius">Kernel radius</param>
		/// <returns></returns>
		public static float[] CalculateGaussianKernel(float radius)
		{
			// Radius 2.5 gives kernelRadius 3 and a 7-entry kernel covering offsets -3..3.
			var kernelRadius = (int) Math.Ceiling(radius);
			var kernelSize = (kernelRadius << 1) + 1;

			var kernel = new float[kernelSize];
			float total = 0;

			// Sigma is a third of the radius, so the bell has mostly decayed by the kernel edge.
			var sigmaVal = radius/3;
			var sigmaSqTwice = (float) (2*Math.Pow(sigmaVal, 2));
			// This constant scales every weight equally and cancels in the normalization below, so
			// only the exponential shapes the result.
			var sigmaRoot = (float) (1/Math.Sqrt(Math.PI*2*sigmaVal));

			var radiusSquare = (float) Math.Pow(radius, 2);

			var index = 0;

			for (var i = -kernelRadius; i <= kernelRadius; i++)
			{
				var distSq = (float) Math.Pow(i, 2);
				// Offsets beyond the radius get weight 0: with radius 2.5, offset 3 has 9 > 6.25
				// and is zeroed. With radius 3 (sigma 1) the raw weights exp(-i*i/2) are about
				// 0.011, 0.135, 0.607, 1, 0.607, 0.135, 0.011.
				kernel[index] = distSq > radiusSquare ? 0 : ((float) Math.Exp(-(distSq)/sigmaSqTwice))*(sigmaRoot);
				total += kernel[index];
				index++;
			}

			// Dividing by the total makes the weights sum to 1, so blurring keeps overall
			// brightness; the radius 3 centre weight becomes about 0.399.
			for (var i = 0; i < kernelSize; i++)
				kernel[i] /= total;

			return kernel;
		}

		/// <summary>
		/// 2-D Gaussian of size (2*radius+1) squared with weight as sigma, normalized to sum 1.
		/// </summary>
		public static double[,] CalculateGaussianKernel2(int radius, double weight)
		{
			var size = radius*2 + 1;
			var kernel = new double[size, size];
			var norm = 0d;
			var mid = size/2;

			// generate matrix
			var f2 = 1d/(Math.PI*2*Math.Pow(weight, 2));
			// With radius 1 and weight 1 the raw weights are 1 at the centre, exp(-0.5) ≈ 0.607 on
			// edges and exp(-1) ≈ 0.368 on corners; after dividing by their sum of about 4.90, the
			// centre is about 0.204.
			for (var i = 0; i < size; i++)
			{
				for (var j = 0; j < size; j++)
				{
					// gaussian weighting function
					kernel[i, j] = (Math.Exp(-0.5*(Math.Pow((i - mid)/weight, 2) + Math.Pow((j - mid)/weight, 2)))*f2);

					// accumulate weight
					norm += kernel[i, j];
				}
			}

			// normalize
			for (var i = 0; i < size; i++)
				for (var j = 0; j < size; j++)
					kernel[i, j] /= norm;

			return kernel;
		}
		/// <summary>
		/// Produces the same values as CalculateGaussianKernel2, iterating signed offsets from -mid
		/// to mid instead of shifting the indices.
		/// </summary>
		public static double[,] CalculateGaussianKernel3(int radius, double weight)
		{
			var size = radius * 2 + 1;
			var kernel = new double[size,size];
			var sum = 0.0;
			var mid = size/2;
			var z = 0.0;
			var f2 = 1 / (Math.PI * 2 * Math.Pow(weight, 2));
			// generate matrix
			for (int i = -mid; i <= mid; i++)
			{
				for (int j = -mid; j <= mid; j++)
				{
					// z is the squared distance from the centre divided by 2*weight*weight.
					z = (j * j + i * i) / (2.0 * (weight * weight));
					kernel[i + mid, j + mid] = (Math.Exp(-z)) * f2;
					sum += kernel[i + mid, j + mid];
				}
			}

			// normalize
			for (int i = 0; i < size; i++)
			{
				for (int j = 0; j < size; j++)
				{
					kernel[i, j] /= sum;
				}
			}
			return kernel;
		}

		#endregion

		#region Box Blur

		/// <summary>
		/// Blurs the image.
		/// </summary>
		/// <param name="bmp">The BMP.</param>
		/// <param name="range">The range.</param>
		public static void BoxBlur(WriteableBitmap bmp, int range)
		{
			// range must be odd!
			if ((range & 1) == 0)
				range++;

			// Runs the row pass and then the column pass in place on bmp, each averaging a
			// range-wide window; an even range such as 4 becomes 5, giving two pixels on each
			// side.
			BoxBlurHorizontal(bmp, range);
			BoxBlurVertical(bmp, range);
		}

		/// <summary>
		/// All-ones square kernel, with an even length raised by one so it has a centre.
		/// </summary>
		public static double[,] CalculateBoxKernel(int length)
		{
			if (length%2 == 0)
				length++;

			var kernel = new double[length,length];
			for (int i = 0; i < length; i++)
				for (int j = 0; j < length; j++)
					kernel[i, j] = 1;

			return kernel;
		}
		/// <summary>
		/// Region variant of BoxBlur limited to a blurSize square at point.
		/// </summary>
		private void BoxBlur(WriteableBitmap bmp, int range, Point point, int size)
		{
			// range must be odd!
			if ((range & 1) == 0)
				range++;

			BoxBlurHorizontal(bmp, range, point, size);
			BoxBlurVertical(bmp, range, point, size);
		}
		/// <summary>
		/// Blurs rows startPos.Y up to blurSize rows down (stopping at the bitmap height) within a
		/// horizontal span near startPos.X, in place.
		/// </summary>
		private static unsafe void BoxBlurHorizontal(WriteableBitmap bmp, int range, Point startPos, int blurSize)
		{
			using (var dest = bmp.GetBitmapContext())
			{
				var pixels = dest.Pixels;

				var width = bmp.PixelWidth;
				var height = bmp.PixelHeight;
				var halfRange = range/2;
				var index = 0;
				// Holds one output row; it is filled with the current pixels first, so positions
				// the sweep below does not reach are written back unchanged.
				var newColors = new int[blurSize];

				// The sweep starts halfRange before startPos.X so the window is primed before the
				// first written pixel, and end is capped at the image width.
				var start = ((int) startPos.X) - halfRange;
				var end = (start + blurSize);
				if (end > width)
					end = width;

				var wPos = ((int) startPos.Y);
				var wPosEnd = (wPos + blurSize);
				if (wPosEnd > height)
					wPosEnd = height;
				index = wPos*width;
				for (var y = wPos; y < wPosEnd; y++)
				{
					// prefetch starting values, to skip a bounds check per iteration
					for (var q = 0; q < blurSize; q++)
						newColors[q] = pixels[(int) (index + startPos.X + q)];

					// hits counts the pixels currently inside the window and is the divisor for
					// the averages.
					int hits = 0;
					int ta = 0;
					int tr = 0;
					int tg = 0;
					int tb = 0;

					// first pass: read new bitmap
					for (var x = start; x < end; x++)
					{
						// subtract previous pixel from the SUM
						var previousPixel = x - halfRange - 1;
						// Pixels left of startPos.X never enter the window, so they are never
						// subtracted either.
						if (previousPixel >= startPos.X)
						{
							var col = pixels[index + previousPixel];
							if (col != 0)
							{
								tr -= (byte) (col >> 16);
								tg -= (byte) (col >> 8);
								tb -= (byte) (col >> 0);
							}
							hits--;
						}

						// add the next value to the SUM
						var nextIndex = x + halfRange;
						// Pixels at or beyond end are not added, so the window shrinks there and
						// hits falls with it.
						if (nextIndex < end)
						{
							var col = pixels[index + nextIndex];
							if (col != 0)
							{
								tr += (byte) (col >> 16);
								tg += (byte) (col >> 8);
								tb += (byte) (col >> 0);
							}
							hits++;
						}

						// Only pixels from startPos.X on are stored, each written opaque with the
						// window average.
						if (x >= startPos.X)
						{
							// blend pixels
							ta = (unchecked((int) 0xff000000) |
							      (((byte) (tb/hits)) << 0) |
							      (((byte) (tg/hits)) << 8) |
							      (((byte) (tr/hits)) << 16));

							newColors[x - ((int) startPos.X)] = ta;
						}
					}

					// second pass: write them to the bitmap
					for (var q = 0; q < blurSize; q++)
					{
						// The averages are stored only after the whole row is swept, so every sum
						// reads unblurred pixels.
						pixels[(int) (index + startPos.X + q)] = newColors[q];
					}

					// next line
					index += width;
				}
			}
		}
		/// <summary>
		/// Column counterpart of the region horizontal pass, sweeping rows downward with the same
		/// window rules.
		/// </summary>
		private static unsafe void BoxBlurVertical(WriteableBitmap bmp, int range, Point startPos, int blurSize)
		{
			using (var dest = bmp.GetBitmapContext())
			{
				var pixels = dest.Pixels;

				var width = bmp.PixelWidth;
				var height = bmp.PixelHeight;
				var halfRange = range/2;
				var newColors = new int[blurSize];
				// Relative to index (row yy), readOffset reaches row yy-halfRange-1, leaving the
				// window, and writeOffset reaches row yy+halfRange, entering it.
				var readOffset = -(halfRange + 1)*width;
				var writeOffset = halfRange*width;
				var x = ((int) startPos.X);
				var xEnd = (x + blurSize);
				if (xEnd > width)
					xEnd = width;
				var y = ((int) startPos.Y) - halfRange;
				var yEnd = (y + blurSize);
				if (yEnd > height)
					yEnd = height;

				for (var xx = x; xx < xEnd; xx++)
				{
					int hits = 0;
					int ta = 0;
					int tr = 0;
					int tg = 0;
					int tb = 0;
					// index starts at row startPos.Y - halfRange, the first yy of the sweep, and
					// moves one row per step.
					var index = ((int) (startPos.Y - halfRange))*width + xx;

					// prefetch targets
					for (var q = 0; q < blurSize; q++)
						newColors[q] = pixels[(((int) (startPos.Y + q))*width + xx)];

					// first pass: read new bitmap
					for (var yy = y; yy < yEnd; yy++)
					{
						// subtract previous pixel from the SUM
						var previousPixel = yy - halfRange - 1;
						if (previousPixel >= startPos.Y)
						{
							var col = pixels[index + readOffset];
							if (col != 0)
							{
								tr -= (byte) (col >> 16);
								tg -= (byte) (col >> 8);
								tb -= (byte) (col >> 0);
							}
							hits--;
						}

						// add the next value to the SUM
						var nextIndex = yy + halfRange;
						if (nextIndex < yEnd)
						{
							var col = pixels[index + writeOffset];
							if (col != 0)
							{
								tr += (byte) (col >> 16);
								tg += (byte) (col >> 8);
								tb += (byte) (col >> 0);
							}
							hits++;
						}

						if (yy >= startPos.Y)
						{
							// blend pixels
							ta = (unchecked((int) 0xff000000) |
							      (((byte) (tb/hits)) << 0) |
							      (((byte) (tg/hits)) << 8) |
							      (((byte) (tr/hits)) << 16));

							// The average for row yy goes to slot yy - startPos.Y of the column
							// buffer.
							newColors[yy - ((int) startPos.Y)] = ta;
						}

						// next line
						index += width;
					}

					// second pass: write them to the bitmap
					for (var q = 0; q < blurSize; q++)
					{
						// Written back after the sweep so later sums still read unblurred pixels
						// of this column.
						pixels[(((int) (startPos.Y + q))*width + xx)] = newColors[q];
					}
				}
			}
		}
		/// <summary>
		/// Fast Blur
		/// </summary>
		/// <param name="bmp">Input bitmap</param>
		/// <param name="range">Blur range</param>
		private static unsafe void BoxBlurHorizontal(WriteableBitmap bmp, int range)
		{
			// The window is a running sum: each step subtracts the pixel leaving on the left and
			// adds the one entering on the right, so each pixel costs the same whatever the range.
			using (var dest = bmp.GetBitmapContext())
			{
				var colors = dest.Pixels;

				var width = bmp.PixelWidth;
				var height = bmp.PixelHeight;
				var halfRange = range/2;
				var index = 0;
				// One row of results, copied back only after the row is done so the sums never see
				// blurred values.
				var newColors = new int[width];

				for (var y = 0; y < height; y++)
				{
					int hits = 0;
					int ta = 0;
					int tr = 0;
					int tg = 0;
					int tb = 0;

					// x starts at -halfRange to prime the window. With range 3: x = -1 adds pixel
					// 0, x = 0 adds pixel 1 and stores the average of 0..1 (hits 2), x = 1 adds
					// pixel 2 and stores the average of 0..2 (hits 3), and from x = 2 pixel 0 is
					// removed as pixel 3 enters.
					for (var x = -halfRange; x < width; x++)
					{
						// subtract previous pixel from the SUM
						var previousPixel = x - halfRange - 1;
						if (previousPixel >= 0)
						{
							var col =(colors[index + previousPixel]);
							// A zero pixel adds nothing to the sums but is still counted in hits,
							// so it pulls the average toward black.
							if (col != 0)
							{
								tr -= (byte) (col >> 16);
								tg -= (byte) (col >> 8);
								tb -= (byte) (col >> 0);

							}
							// Keeps hits equal to the number of pixels in the window, including at
							// the row ends where the window is narrower.
							hits--;
						}

						// add the next value to the SUM
						var nextIndex = x + halfRange;
						if (nextIndex < width)
						{
							var col = (colors[index + nextIndex]);
							if (col != 0)
							{
								tr += (byte) (col >> 16);
								tg += (byte) (col >> 8);
								tb += (byte) (col >> 0);
							}
							hits++;
						}

						// Stores the average once x is a real column; the alpha byte is set to
						// 0xff, so results are opaque whatever the input alpha.
						if (x >= 0)
						{
							// blend pixels
							ta = (unchecked((int) 0xff000000) |
							      (((byte) (tb/hits)) << 0) |
							      (((byte) (tg/hits)) << 8) |
							      (((byte) (tr/hits)) << 16));

							newColors[x] = ta;
						}
					}

					// write new values
					for (var q = 0; q < width; q++)
					{
						// Overwrites the row in place.
						colors[index + q] = newColors[q];
					}

					// next line
					index += width;
				}
			}
		}


		/// <summary>
		/// Vertical box blur pass
		/// </summary>
		/// <param name="bmp"></param>
		/// <param name="range"></param>
		private static unsafe void BoxBlurVertical(WriteableBitmap bmp, int range)
		{
			// Same running-sum window as the horizontal pass, applied down each column by stepping
			// the index one row (width ints) at a time.
			using (var dest = bmp.GetBitmapContext())
			{
				var colors = dest.Pixels;

				var width = bmp.PixelWidth;
				var height = bmp.PixelHeight;
				var halfRange = range/2;
				var newColors = new int[height];

				// Relative to index (row y), readOffset reaches row y-halfRange-1 and writeOffset
				// row y+halfRange.
				var readOffset = -(halfRange + 1)*width;
				var writeOffset = halfRange*width;

				for (var x = 0; x < width; x++)
				{
					int hits = 0;
					int ta = 0;
					int tr = 0;
					int tg = 0;
					int tb = 0;
					// index starts at the virtual row -halfRange; it is only read through the
					// offsets, and the checks below keep those reads inside rows 0..height-1.
					var index = -halfRange*width + x;

					// first pass: read new bitmap
					for (var y = -halfRange; y < height; y++)
					{

						// subtract previous pixel from the SUM
						var previousPixel = y - halfRange - 1;
						if (previousPixel >= 0)
						{
							// Reads row y-halfRange-1, the pixel that leaves the window.
							var col = colors[index + readOffset];
							if (col != 0)
							{
								tr -= (byte) (col >> 16);
								tg -= (byte) (col >> 8);
								tb -= (byte) (col >> 0);
							}
							hits--;
						}

						// add the next value to the SUM
						var nextIndex = y + halfRange;
						if (nextIndex < height)
						{
							var col = colors[index + writeOffset];
							if (col != 0)
							{
								tr += (byte) (col >> 16);
								tg += (byte) (col >> 8);
								tb += (byte) (col >> 0);
							}
							hits++;
						}

						if (y >= 0)
						{
							// blend pixels
							ta = (unchecked((int) 0xff000000) |
							      (((byte) (tb/hits)) << 0) |
							      (((byte) (tg/hits)) << 8) |
							      (((byte) (tr/hits)) << 16));

							// y indexes the column buffer directly since the sweep covers the
							// whole height.
							newColors[y] = ta;
						}

						// next line
						index += width;
					}

					// second pass: write them to the bitmap
					for (var q = 0; q < height; q++)
					{
						// Row q of column x sits at q*width + x in the row-major buffer.
						colors[q*width + x] = newColors[q];
					}
				}
			}
		}
		#endregion
	}

	/// <summary>
	/// Float accumulator for one output pixel: cleared, fed weighted ARGB values through
	/// AddBlurValue, optionally divided by alpha, then packed by GetIntPixel.
	/// </summary>
	public struct BlurPixel
	{
		/// <summary>
		/// Weighted channel sums, kept as floats so rounding happens only once, in GetIntPixel.
		/// </summary>
		public float alpha, red, green, blue;

		public void Clear()
		{
			alpha = red = green = blue = 0;
		}

		/// <summary>
		/// Unpacks argb and adds each channel times kernelFactor; with the flag set the colors are
		/// first scaled by alpha/255 and truncated, while alpha itself is always added unscaled.
		/// </summary>
		public void AddBlurValue(int argb, float kernelFactor, bool isPixelAlphaPremultiplied)
		{
			var a = (argb >> 24) & 0xff;
			var r = (argb >> 16) & 0xff;
			var g = (argb >> 8) & 0xff;
			var b = argb & 0xff;

			if (isPixelAlphaPremultiplied)
			{
				var f2 = a*0.003921569f;

				// and then pre-multiply alpha
				this.alpha += kernelFactor*a;
				this.red += kernelFactor*((int) (r*f2));
				this.green += kernelFactor*((int) (g*f2));
				this.blue += kernelFactor*((int) (b*f2));
			}
			else
			{
				this.alpha += kernelFactor*a;
				this.red += kernelFactor*r;
				this.green += kernelFactor*g;
				this.blue += kernelFactor*b;
			}
		}

		// Un multiply the pixel with alpha channel
		public void PremultiplyAlpha()
		{
			// Divides the color sums by alpha/255, reversing the premultiply from AddBlurValue:
			// alpha 64 with red 50 gives 50*255/64 ≈ 199.2. Alpha 0 is skipped to avoid dividing
			// by zero, and 255 would leave the values unchanged.
			if (alpha != 0 && alpha != 255)
			{
				var f2 = 255f/alpha;
				red *= f2;
				green *= f2;
				blue *= f2;
			}
		}

		/// <summary>
		/// Rounds each sum to nearest, clamps to 0..255 and packs the channels back as ARGB.
		/// </summary>
		public int GetIntPixel()
		{
			var ba = BlurFilter.ClampPixel((int) (alpha + 0.5));
			var br = BlurFilter.ClampPixel((int) (red + 0.5));
			var bg = BlurFilter.ClampPixel((int) (green + 0.5));
			var bb = BlurFilter.ClampPixel((int) (blue + 0.5));

			return (ba << 24) | (br << 16) | (bg << 8) | bb;
		}
	}

	#endregion
}
