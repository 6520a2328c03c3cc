/*
 * Builds the edit commands offered on the CAD canvas. Each command is a CommandItem with a
 * translated description, an icon and an action that closes over the CanvasInteractionArgs passed
 * in, so the action reads the selection when it runs. Most vertex and polyline commands share one
 * pattern. With no selected entity or a zero SelectedHandler, they start the canvas control's
 * command without a target. Otherwise they resolve the entity's handler id from SelectedHandlerId
 * and pass it in. The forRadialMenu flag changes only which icon is used and its size, 18 instead
 * of 16.
 */
using System;
using System.Collections.Generic;
using Wellemex.Cad.Wpf.Controls;
using Wellemex.App.Editor.Models.Cad;
using Wellemex.App.Editor.Cad;
using Wellemex.Cad;
using Wellemex.App.Translations;
using System.Windows.Controls;
using System.Windows;
using Wellemex.App.Icons;
using Wellemex.App.Icons.Cad;

namespace Wellemex.App.Editor.ContextMenus
{
    public static class EditionMenuItems
    {
        /// <summary>
        /// This is an expression-bodied property, so each read builds a new CommandItem with its
        /// own icon instead of sharing one instance.
        /// </summary>
        public static CommandItem RootItem => new CommandItem()
        {
            Description = TranslationSource.Instance[nameof(TranslationResources.Edition)],
            Image = new Edit() { IconSize = 16d }
        };

        /// <summary>
        /// Marked repeatable. One run of the action can produce several polylines, because the loop
        /// below draws until the canvas returns null.
        /// </summary>
        public static CommandItem DrawPolyline(CanvasInteractionArgs args)
        {
            return new CommandItem()
            {
                IsRepeatable = true,
                Action = () =>
                {
                    // Keeps drawing polylines one after another until the drawing call returns
                    // null, which ends the loop.
                    while (true)
                    {
                        // Falls back to layer "0" when the control reports no current layer.
                        var layerRef = args.Canvas.CADControl.capaActual() ?? "0";
                        // The layer is read again on every pass, so a current-layer change made
                        // between two polylines applies to the next one.
                        var drawn = CadPolyline.DrawNewInCanvas(args.Canvas, layerRef, true);
                        if (drawn == null)
                            break;
                    }
                },
                Description = TranslationSource.Instance[nameof(TranslationResources.DrawPolyline)],
                Image = new Polyline() { IconSize = 16d }
            };
        }

        /// <summary>
        /// The two trailing flags passed to EnterEditMode are true, false here. They are the only
        /// difference from EditProfileIndex, which passes false, true.
        /// </summary>
        public static CommandItem EditIndex(CanvasInteractionArgs args, bool forRadialMenu = false)
        {
            return new CommandItem()
            {
                Action = () => args.SelectedEntity.EnterEditMode(args.Canvas, args.SelectedHandlerId, args.SelectedVertex, true, false),
                Description = TranslationSource.Instance[nameof(TranslationResources.Edit)],
                Image = new Edit() { IconSize = forRadialMenu ? 18 : 16 }
            };
        }

        /// <summary>
        /// Offered by BasicRadialMenu only for interactable entities whose UsesHorizontalInsertion
        /// is true. The label and icon mark it as the quick edit.
        /// </summary>
        public static CommandItem EditProfileIndex(CanvasInteractionArgs args, bool forRadialMenu = false)
        {
            return new CommandItem()
            {
                Action = () => args.SelectedEntity.EnterEditMode(args.Canvas, args.SelectedHandlerId, args.SelectedVertex, false, true),
                Description = TranslationSource.Instance[nameof(TranslationResources.QuickEdit)],
                Image = new QuickEdit() { IconSize = forRadialMenu ? 18 : 16 }
            };
        }


        /// <summary>
        /// IsRepeatable is computed once, when the item is built, from the selection at that
        /// moment. The action tests the selection again when it runs. Example: an item built with
        /// SelectedHandler 0 is repeatable and starts an untargeted insert.
        /// </summary>
        public static CommandItem InsertVertex(CanvasInteractionArgs args, bool forRadialMenu = false)
        {
            return new CommandItem()
            {
                IsRepeatable = args.SelectedEntity == null || args.SelectedHandler == 0L,
                Action = () =>
                {
                    // The same UsesHorizontalInsertion check that BasicRadialMenu uses to offer
                    // the quick edit also picks the profile variant of the insert command here.
                    var isHorizontal = false;
                    // A null or non-interactable selection leaves isHorizontal false, so the plain
                    // polyline insertion is used.
                    if (args.SelectedEntity is CadInteractableEntity entity)
                    {
                        isHorizontal = entity.UsesHorizontalInsertion;
                    }

                    // With no selected entity or a zero handler the command starts without a
                    // target; otherwise the selected entity's handler is resolved and passed.
                    if (args.SelectedEntity == null || args.SelectedHandler == 0L)
                    {
                        if (isHorizontal)
                        {
                            // The untargeted profile and plain variants take no arguments and get
                            // no vertex position.
                            args.Canvas.CADControl.comandoInsertaVertsPolPerfil();
                        }
                        else
                        {
                            args.Canvas.CADControl.comandoInsertaVertsPol();
                        }
                        
                    }
                    else
                    {
                        // The branch is chosen by SelectedHandler, but the id passed on is
                        // resolved from SelectedHandlerId through the entity.
                        var handlerId = args.SelectedEntity.ResolveHandlerId(args.SelectedHandlerId);
                        if (isHorizontal)
                        {
                            // The targeted profile variant gets only the handler id. Unlike the
                            // plain variant below, it receives no vertex position.
                            args.Canvas.CADControl.comandoInsertaVertsPolPerfil(handlerId);
                        }
                        else
                        {
                            // Inserts after the selected vertex, so vertex 2 gives position 3; a
                            // negative vertex index passes -1 instead.
                            args.Canvas.CADControl.comandoInsertaVertsPol(handlerId, args.SelectedVertex >= 0
                                ? args.SelectedVertex + 1
                                : -1);
                        }
                    }
                },
                Description = TranslationSource.Instance[nameof(TranslationResources.Insert)],
                Image = forRadialMenu
                    ? (new Add() { IconSize = 18d } as IconBase)
                    : (new InsertVertex() { IconSize = 16d } as IconBase)
            };
        }

        /// <summary>
        /// Unlike the other vertex commands, this one sets no IsRepeatable and does not go through
        /// the canvas control. It removes the vertex at SelectedVertex directly on the entity.
        /// </summary>
        public static CommandItem RemoveVertex(CanvasInteractionArgs args, bool forRadialMenu = false)
        {
            return new CommandItem()
            {
                Action = () =>
                {
                    // The cast throws if the selected entity is not interactable, so this item
                    // must only be offered for such entities.
                    var entity = (CadInteractableEntity)args.SelectedEntity;
                    // The index is passed as is, so the meaning of a negative SelectedVertex rests
                    // on RemoveByIndex.
                    entity.RemoveByIndex(args.SelectedVertex);
                },
                Description = TranslationSource.Instance[nameof(TranslationResources.Remove)],
                Image = forRadialMenu
                    ? (new Eraser() { IconSize = 18d } as IconBase)
                    : (new RemoveVertex() { IconSize = 16d } as IconBase)
            };
        }

        /// <summary>
        /// Follows the targeted or untargeted pattern of InsertVertex, but passes no vertex
        /// position and has a single 16-unit icon with no radial variant.
        /// </summary>
        public static CommandItem RemoveVertexCad(CanvasInteractionArgs args)
        {
            return new CommandItem()
            {
                IsRepeatable = args.SelectedEntity == null || args.SelectedHandler == 0L,
                Action = () =>
                {
                    if (args.SelectedEntity == null || args.SelectedHandler == 0L)
                    {
                        args.Canvas.CADControl.comandoBorrarVertsPol();
                    }
                    else
                    {
                        // The handler id comes from SelectedHandlerId, not from the
                        // SelectedHandler value tested above.
                        var handlerId = args.SelectedEntity.ResolveHandlerId(args.SelectedHandlerId);
                        args.Canvas.CADControl.comandoBorrarVertsPol(handlerId);
                    }
                },
                Description = TranslationSource.Instance[nameof(TranslationResources.Remove)],
                Image = new RemoveVertex() { IconSize = 16d }
            };
        }

        /// <summary>
        /// Same selection rule as RemoveVertexCad. It calls the range command and has its own label
        /// and icon.
        /// </summary>
        public static CommandItem RemoveRangeVertex(CanvasInteractionArgs args)
        {
            return new CommandItem()
            {
                IsRepeatable = args.SelectedEntity == null || args.SelectedHandler == 0L,
                Action = () =>
                {
                    // A null entity or a zero handler starts the range command with no polyline
                    // given.
                    if (args.SelectedEntity == null || args.SelectedHandler == 0L)
                    {
                        args.Canvas.CADControl.comandoBorrarRangoVertsPol();
                    }
                    else
                    {
                        var handlerId = args.SelectedEntity.ResolveHandlerId(args.SelectedHandlerId);
                        args.Canvas.CADControl.comandoBorrarRangoVertsPol(handlerId);
                    }
                },
                Description = TranslationSource.Instance[nameof(TranslationResources.VertexRemoveRange)],
                Image = new RemoveRangeVertex() { IconSize = 16d }
            };
        }

        /// <summary>
        /// Same selection rule again, applied to the window command, with the VertexRemoveWindow
        /// label.
        /// </summary>
        public static CommandItem RemoveWindowVertex(CanvasInteractionArgs args)
        {
            return new CommandItem()
            {
                IsRepeatable = args.SelectedEntity == null || args.SelectedHandler == 0L,
                Action = () =>
                {
                    // Without a target the window command is started with no argument. Otherwise
                    // the resolved handler id is passed.
                    if (args.SelectedEntity == null || args.SelectedHandler == 0L)
                    {
                        args.Canvas.CADControl.comandoBorrarVentanaVertsPol();
                    }
                    else
                    {
                        var handlerId = args.SelectedEntity.ResolveHandlerId(args.SelectedHandlerId);
                        args.Canvas.CADControl.comandoBorrarVentanaVertsPol(handlerId);
                    }
                },
                Description = TranslationSource.Instance[nameof(TranslationResources.VertexRemoveWindow)],
                Image = new RemoveWindowVertex() { IconSize = 16d }
            };
        }

        /// <summary>
        /// Uses the same selection rule to pick between the untargeted and targeted polyline merge
        /// command.
        /// </summary>
        public static CommandItem MergePolylines(CanvasInteractionArgs args)
        {
            return new CommandItem()
            {
                IsRepeatable = args.SelectedEntity == null || args.SelectedHandler == 0L,
                Action = () =>
                {
                    if (args.SelectedEntity == null || args.SelectedHandler == 0L)
                    {
                        args.Canvas.CADControl.comandoFusionPolilineas();
                    }
                    else
                    {
                        // The entity resolves the id, so entities that map SelectedHandlerId
                        // differently still pass the id the control expects.
                        var handlerId = args.SelectedEntity.ResolveHandlerId(args.SelectedHandlerId);
                        args.Canvas.CADControl.comandoFusionPolilineas(handlerId);
                    }
                },
                Description = TranslationSource.Instance[nameof(TranslationResources.MergePolylines)],
                Image = new MergePolylines() { IconSize = 16d }
            };
        }

        /// <summary>
        /// Always repeatable, and the selection in args is ignored. The erase command starts
        /// without a target whatever is selected.
        /// </summary>
        public static CommandItem EraseEntities(CanvasInteractionArgs args)
        {
            return new CommandItem()
            {
                IsRepeatable = true,
                Action = () =>
                {
                    args.Canvas.CADControl.comandoBorrar();
                },
                Description = TranslationSource.Instance[nameof(TranslationResources.EraseEntity)],
                Image = new Eraser() { IconSize = 16 }
            };
        }
    }
}
