// Stand-in for the third-party CAD library (document component): only owns a new empty document. No
// designer support.
using System.ComponentModel;
using VectorDraw.Professional.vdObjects;

namespace VectorDraw.Professional.Components
{
    public class vdDocumentComponent : Component
    {
        private readonly vdDocument _document = new vdDocument();

        public vdDocument Document
        {
            get { return _document; }
        }
    }
}
