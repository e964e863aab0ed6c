/*
 * Declares one initialization call for a new document. Every argument besides the document and the
 * KernelNET instance is passed by reference, so an implementation can replace it for the caller.
 */
using NorriLix;
using System.Data;

namespace ZenriRel
{
    public interface INewDoc
    {
        void InitNewDoc(
                    object ActiveDocument,
                    KernelNET dbcnn,
                    ref string name,
                    ref DataSet dsTitle,
                    ref string description,
                    ref string projectFullPath,
                    ref int class_id,
                    ref DataSet dsAttribs);
    }
}
