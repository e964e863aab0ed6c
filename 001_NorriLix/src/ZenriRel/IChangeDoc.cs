/*
 * Declares one initialization call taking a document, KernelNET, and by-reference title,
 * description and attributes.
 */
using System.Data;

namespace ZenriRel
{
    public interface IChangeDoc
    {
        void InitChangeDoc(object ActiveDocument, NorriLix.KernelNET dbcnn, ref DataSet dsTitle, ref string description, ref DataSet dsAttribs);
    }
}
