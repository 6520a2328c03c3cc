/*
 * Defines the messages on the editor pipe: requests the host sends and responses the editor
 * returns, alongside the generic status reply. They travel through BinaryFormatter, so each type
 * carries [Serializable]. Payloads are get-only properties fixed in the constructor.
 */
using System;

namespace Wellemex.App.Editor.InteropsCore
{
    // ----- Request Messages -----

    [Serializable]
    public class HandshakeMessage : WellemexPipeMessage
    {
    }

    /// <summary>
    /// Polled once per second by the show and wait jobs; the editor answers with
    /// CheckMainWindowStatusResponse.
    /// </summary>
    [Serializable]
    public class CheckMainWindowStatusMessage : WellemexPipeMessage
    {
    }

    [Serializable]
    public class QueryEditorStateVariableMessage : WellemexPipeMessage
    {
        public string VariableName { get; }
        public QueryEditorStateVariableMessage(string variableName)
        {
            VariableName = variableName;
        }
    }

    [Serializable]
    public class ReloadReadOnlyModelsMessage : WellemexPipeMessage
    {
    }

    /// <summary>
    /// Sent with SendMessage alone; WaitForEditorExitJob reads no reply to it.
    /// </summary>
    [Serializable]
    public class ExitEditorMessage : WellemexPipeMessage
    {
    }

    [Serializable]
    public class SetParentWindowMessage : WellemexPipeMessage
    {
        public IntPtr ParentWindow { get; }
        public SetParentWindowMessage(IntPtr parentWindow)
        {
            ParentWindow = parentWindow;
        }
    }

    [Serializable]
    public class ShowMainWindowMessage : WellemexPipeMessage
    {
        public string[] Args { get; }
        public ShowMainWindowMessage(string[] args)
        {
            Args = args;
        }
    }

    [Serializable]
    public class CloseEditorMessage : WellemexPipeMessage
    {
    }

    // ----- Response Messages -----

    [Serializable]
    public class QueryEditorStateVariableResponse : WellemexPipeMessage
    {
        /// <summary>
        /// Whatever object the editor returns must itself be serializable for the reply to cross
        /// the pipe.
        /// </summary>
        public object Value { get; }
        public QueryEditorStateVariableResponse(object value)
        {
            Value = value;
        }
    }

    [Serializable]
    public class CheckMainWindowStatusResponse : WellemexPipeMessage
    {
        public bool IsVisible { get; }
        /// <summary>
        /// Copied into the jobs' Result property on every poll.
        /// </summary>
        public int DialogResult { get; }
        public bool HasSavedChanges { get; }
        /// <summary>
        /// File paths; each one that exists is passed to the model-updated callback, after which a
        /// reload is requested.
        /// </summary>
        public string[] UpdatedModels { get; }
        public bool ApplicationExited { get; }
        public CheckMainWindowStatusResponse(bool isVisible, int dialogResult, bool hasSavedChanges, string[] updatedModels, bool applicationExited)
        {
            IsVisible = isVisible;
            DialogResult = dialogResult;
            HasSavedChanges = hasSavedChanges;
            UpdatedModels = updatedModels;
            ApplicationExited = applicationExited;
        }
    }
}
