/*
 * Declares which editor type is registered, the open and save file filters for it, whether it
 * works on a single file, and a help call.
 */
using Wellemex.App.Editor.Contracts.Requests;
using Wellemex.App.Editor.Contracts.Responses;

namespace Wellemex.App.Editor.Contracts
{
    public interface ITypeEditorService
    {
        TypeEditor TypeEditor { get; }
        bool SingleFile { get; }
        FileDescriptor[] FileDescriptors { get; }
        FileDescriptor[] FileSaveDescriptors { get; }
        void RegisterType(TypeEditor typeEditor);
        void RegisterFileDescriptors();
        void ShowEditorHelp();
    }
}
