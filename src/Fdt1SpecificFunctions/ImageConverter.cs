/*
 * Turns images into lowercase hexadecimal text, two characters per byte. The image overloads
 * re-encode the picture first: a file name picks the format by its extension, the plain overload
 * uses PNG, and both end in the ImageFormat overload. The path and stream overloads copy raw bytes
 * unchanged in 16384-byte chunks. The rotation variant applies the EXIF orientation and emits
 * JPEG.
 */
using System;
using System.Text;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Diagnostics;

namespace Fdt1SpecificFunctions
{
	/// <summary>
	/// 画像から16進文字列への変換
	/// </summary>
	public static class ImageConverter {
		/// <summary>
		/// 画像をPNG形式で16進文字列に変換します。
		/// </summary>
		/// <param name="img">変換する画像</param>
		/// <returns>16進文字列</returns>
		public static string SerializePicture(Image img) {
			return SerializePicture(img, ImageFormat.Png);
		}
		/// <summary>
		/// ファイル名の拡張子から形式を決めて、画像を16進文字列に変換します。
		/// </summary>
		/// <param name="img">変換する画像</param>
		/// <param name="fileName">形式を決めるファイル名</param>
		/// <returns>16進文字列</returns>
		public static string SerializePicture(Image img, string fileName) {
			// Matching is on the lowercased end of the name, so "Photo.JPG" gives Jpeg. Any other
			// ending, including ".jpeg" or ".tif", keeps the PNG default.
			ImageFormat format = ImageFormat.Png;
			if ( fileName.ToLower().EndsWith(".gif") ) {
				format = ImageFormat.Gif;
			} else if ( fileName.ToLower().EndsWith(".bmp") ) {
				format = ImageFormat.Bmp;
			} else if ( fileName.ToLower().EndsWith(".jpg") ) {
				format = ImageFormat.Jpeg;
			} else if ( fileName.ToLower().EndsWith(".tiff") ) {
				format = ImageFormat.Tiff;
			} else if ( fileName.ToLower().EndsWith(".png") ) {
				format = ImageFormat.Png;
			}
			return SerializePicture(img, format);
		}
		/// <summary>
		/// 指定された形式で画像を16進文字列に変換します。
		/// </summary>
		/// <param name="img">変換する画像</param>
		/// <param name="imageFormat">書き出し形式</param>
		/// <returns>16進文字列</returns>
		public static string SerializePicture(Image img, ImageFormat imageFormat) {
			string result = "";
			MemoryStream stream = new MemoryStream();
			img.Save( stream, imageFormat );
			byte[] imgBuffer = stream.ToArray();
			StringBuilder sb = new StringBuilder();
			// Convert.ToString with base 16 drops the leading zero, so PadLeft keeps every byte at
			// two digits: byte 10 gives "a", padded to "0a", and byte 255 gives "ff".
			foreach ( byte b in imgBuffer ) sb.Append( Convert.ToString( b, 16 ).PadLeft( 2, '0' ) );
				result = sb.ToString();
			return result;
		}
		/// <summary>
		/// ファイルの内容をそのまま16進文字列に変換します。
		/// </summary>
		/// <param name="pictureFile">画像ファイルのパス</param>
		/// <returns>16進文字列</returns>
		public static string SerializePicture( string pictureFile ) {
			StringBuilder sb = new StringBuilder();
			try {
				// Any failure, such as a missing file or a read error, is swallowed and the hex
				// gathered so far is returned. It is empty if the file could not be opened.
				using ( FileStream fs = System.IO.File.OpenRead( pictureFile ) ) {
					int size;
					// Let's size it to what you want.
					byte[] data = new byte[ 16384 ];
					while ( ( size = fs.Read( data, 0, data.Length ) ) > 0 ) {
						for ( int i = 0; i < size; i++ ) {
							sb.Append( Convert.ToString( data[ i ], 16 ).PadLeft( 2, '0' ) );
						}
					}
				}
			} catch {
			}
			return sb.ToString();
		}

		/// <summary>
		/// JPG画像をシリアライズして文字列化するけど、向きを揃えます。
		/// </summary>
		/// <param name="pictureFile">画像ファイルのパス</param>
		/// <returns>16進文字列、失敗時はnull</returns>
		public static string SerializePictureWithRotation(string pictureFile) {
			try {
				Image img;
				using (FileStream fs = System.IO.File.OpenRead(pictureFile)) {
					// The image is decoded while the file stream is still open and is disposed
					// with it, so every use of img has to stay inside these blocks.
					using (img = Image.FromStream(fs))
					if ( img != null ) {
						// 回転しなきゃいけない具合だけ抽出
						RotateFlipType flipType = RotateFlipType.RotateNoneFlipNone;
						StringBuilder sb;
						// ============ 回転指示の抽出開始 ============
						foreach ( PropertyItem pi in img.PropertyItems ) {
							// After the first orientation tag is handled, the break below ends the
							// loop. Orientation values other than 6, 3 and 8 leave the image
							// unrotated.
							if ( pi.Id == 0x0112 ) {
								// Exifの表示用タグ番号 0x0112 は画像の方向
								// プロパティアイテムの取り出し
								PropertyItem pt = img.GetPropertyItem( 0x0112 );

								//回転情報の取り出し
								int val = pt.Value[ 0 ];

								//回転情報の判別部分
								switch ( val ) {
									case 6:
									//90°回転
									flipType = RotateFlipType.Rotate90FlipNone;
									break;
									case 3:
									//180°回転
									flipType = RotateFlipType.Rotate180FlipNone;
									break;
									case 8:
									//270°回転
									flipType = RotateFlipType.Rotate270FlipNone;
									break;
								}
								break;
							}

						}
						// ============ 回転指示の抽出終了 ============

						// 回転実施
						img.RotateFlip( flipType );
						// シリアライズ化
						sb = new StringBuilder();
						// The output is always JPEG, whatever the input format. The stream is
						// rewound before reading because Save leaves its position at the end.
						using (MemoryStream msJpg = new MemoryStream()) {
							// 回転済み画像をメモリ上にJPEGで書き出し
							img.Save( msJpg, ImageFormat.Jpeg );
							msJpg.Seek( 0, SeekOrigin.Begin );
							int size;
							byte[] data = new byte[ 16384 ];
							while ( ( size = msJpg.Read( data, 0, data.Length ) ) > 0 ) {
								for ( int i = 0; i < size; i++ ) {
									sb.Append( Convert.ToString( data[ i ], 16 ).PadLeft( 2, '0' ) );
								}
							}
						}
						return sb.ToString();
					}
				}
			} catch (Exception e) {
				Debug.WriteLine( e );
			}
			// Reached after any exception, or when no image was decoded, so callers must test for
			// null here, unlike with the other overloads.
			return null;
		}

		/// <summary>
		/// ストリームの内容を16進文字列に変換します。
		/// </summary>
		/// <param name="imgStream">読み込むストリーム</param>
		/// <returns>16進文字列</returns>
		public static string SerializePicture(Stream imgStream) {
			StringBuilder sb = new StringBuilder();
			try {
				
				int size;
				// Let's size it to what you want.
				byte[] data = new byte[ 16384 ];
				// Reading starts at the stream's current position and runs to its end. The stream
				// is neither rewound nor closed, so the caller keeps ownership, and errors return
				// the hex read so far.
				while( ( size = imgStream.Read( data, 0, data.Length ) ) > 0 ){
					for ( int i = 0; i < size; i++ ) {
						sb.Append( Convert.ToString( data[ i ], 16 ).PadLeft( 2, '0' ) );
					}
				}
			} catch { }
			return sb.ToString();
		}
	}
}
