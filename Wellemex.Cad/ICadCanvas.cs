/*
 * Contract for a CAD canvas. It exposes the underlying drawing control and display wrappers, the
 * command line, layers, text styles and entities. It raises events for commands, edits, layer and
 * style changes, clicks, mouse movement and rendering. Commands in this assembly act through it:
 * they call CADControl and CADDisplay directly and bracket view changes with ForceRedisplay.
 */
using System;
using System.Windows.Media;
using System.Collections.Generic;
using WraperCAD;
using WraperVisor;

namespace Wellemex.Cad
{
    /// <summary>
    /// Encapsula los controles y wrapers del sistema CAD, pooleándo eventos y propiedades necesarias 
    /// para administrar el canvas, el visor, la linea de comandos, cualquier comando interactivo y 
    /// las entidades graficas.
    /// </summary>
    public interface ICadCanvas
    {
        UInt32 ID { get; }

        CadCommandLine CommandLine { get; }

        Boolean Is2D { get; set; }

        Boolean ShowGrid { get; set; }

        Boolean ShowRefAxis { get; set; }

        Color ClearColor { get; set; }

        /// <summary>
        /// Read-only view over layers stored by name; add and remove layers through NewLayer and
        /// RemoveLayer.
        /// </summary>
        Dictionary<string,CADLayer>.ValueCollection Layers {get;}

        /// <summary>
        /// Same pattern for text styles: change the set through AddTextStyle and RemoveTextStyle.
        /// </summary>
        Dictionary<string,CadTextStyle>.ValueCollection TextStyles { get; }       
		
        Boolean RenderEnabled { get; set; }

        WrapDibujoCAD CADControl { get; }

        WrapVisor CADDisplay { get;  }

        CRS CADCRS { get;  }

        EntityReferenceMode EntityRef { get; }

        ICADRenderablesCollection Entities { get;  }

        Boolean AutoZoom { get; set; }

        Boolean InInteractiveCommand { get; }

        Boolean AllowUserInput { get; set; }

        /// <summary>
        /// Its handler receives the CADControl and CADDisplay wrappers.
        /// </summary>
        event RenderCompletedEventHandler RenderCompletedEvent;

        event CADCommandStateChangedEventHandler CADCommandStateChangedEvent;

        /// <summary>
        /// The handler's changeIsValid argument is passed by reference, so subscribers can write
        /// back to it.
        /// </summary>
        event CADEntityEditionEventHandler CADEntityEditionEvent;

        event CADLayerCollectionChangedEventHandler CADLayerCollectionChangedEvent;

        event CADLayerUpdatedEventHandler CADLayerUpdatedEvent;

        event CADTextStyleCollectionChangedEventHandler CADTextStyleCollectionChangedEvent;

        event CADTextStyleUpdatedEventHandler CADTextStyleUpdatedEvent;
        
        event CadClickEventHandler CadClickEvent;

        event EventHandler MouseMove;
        
        event EventHandler MouseEnter;
        
        event EventHandler MouseLeave;

        event CadRendererEventHandler CadRenderStart;

        event CadRendererEventHandler CadRenderEnd;

        void LockRendering();

        void UnlockRendering();

        Boolean LoadMsgFile(string path);

        CADLayer NewLayer(string name);

        void RemoveLayer(string layerName);

        void RemoveLayer(CADLayer layer);

        CADLayer GetLayer(string name);

        CadTextStyle AddTextStyle(string name);

        void RemoveTextStyle(string name);

        void RemoveTextStyle(CadTextStyle style);

        CadTextStyle GetTextStyle(string name);

        Int64 GetEntityOnCursor();

        Int64 GetEntityOnCursor(out ICADRenderable entity);

        /// <summary>
        /// Every handle under the cursor, with the entity owning each one (null where none does).
        /// </summary>
        Int64[] GetEntitiesOnCursor(out ICADRenderable[] entities);

        /// <summary>
        /// ExportJpegCommand calls this with both defaults: saveToDisk false and no path.
        /// </summary>
        bool SaveAsImg(bool saveToDisk = false, string filePath = null);

        bool SaveAsDXF(string filePath);

        /// <summary>
        /// The zoom commands pass true before and after changing the view; WindowCommand relies on
        /// the default false.
        /// </summary>
        void ForceRedisplay(bool waitForRenderEnd=false);

        VisorCoordinates GetVisorCoordinates();
		
        Double MouseX { get; }

        Double MouseY { get; }
	}
}
