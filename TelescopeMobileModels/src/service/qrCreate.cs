/*
 * Renders a shelf code as a QR image and returns it as a PNG data URI string, ready to embed.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using QRCoder;

namespace TelescopeMobile.Models.service
{
    public class qrCreate
    {
        public string createQR(int shelfcode)
        {
            string QRCodeAsBase64 = null;
            using (MemoryStream memory = new MemoryStream())
            {
                QRCodeGenerator qrGenerator = new QRCodeGenerator();
                // The code is encoded as its decimal text at error-correction level Q, and
                // GetGraphic(20) draws each module as a 20-pixel square.
                QRCodeData qrCodeGen = qrGenerator.CreateQrCode(shelfcode.ToString(), QRCodeGenerator.ECCLevel.Q);

                using (Bitmap bitMap = new QRCode(qrCodeGen).GetGraphic(20))
                {
                    bitMap.Save(memory, ImageFormat.Png);
                    QRCodeAsBase64 = "data:image/png;base64," + Convert.ToBase64String(memory.ToArray());
                }


                return QRCodeAsBase64;
            }
        }
    }
}
