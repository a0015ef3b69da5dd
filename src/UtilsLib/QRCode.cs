/*
 * Draws a string's QR code, computed by QRCoder, into a size x size texture with its quiet zone.
 */
using QRCoder;
using UnityEngine;

namespace UtilsLib
{
    public static class QRCodeExtensions
    {
        public static Sprite StringToQRCode(this string pText, Color pLight, Color pDark, int pSize)
        {
            using QRCodeData lData = new QRCodeGenerator().CreateQrCode(pText, QRCodeGenerator.ECCLevel.Q);
            int lModules = lData.ModuleMatrix.Count;
            Texture2D lTexture = new Texture2D(pSize, pSize) { name = "QR " + pText };
            // Texture rows go up from the bottom while the matrix rows go down from the top.
            for (int y = 0; y < pSize; y++)
                for (int x = 0; x < pSize; x++)
                    lTexture.SetPixel(x, y, lData.ModuleMatrix[lModules - 1 - y * lModules / pSize][x * lModules / pSize] ? pDark : pLight);
            lTexture.Apply();
            return Sprite.Create(lTexture, new Rect(0, 0, pSize, pSize), new Vector2(0.5f, 0.5f));
        }
    }
}
