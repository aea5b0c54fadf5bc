// Stand-in for the third-party CAD converter: does not write DWG or DXF; the file gets the document's
// plain XML (the same as a .vdml save of the stand-in document).
using VectorDraw.Professional.vdObjects;

namespace vdxFcnv
{
    public static class ConversionUtilities
    {
        public static bool SaveDwg(vdDocument doc, string fileName)
        {
            return DocumentFile.SaveXml(doc, fileName);
        }
    }
}
