// Replacement of the maker's command framework (VALRETIA.ToolsBase), written from its callers:
// command definitions per environment, the command run with its behaviour's steps and dialogs.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using VALRETIA.Framework.Text;

namespace VALRETIA.ToolsBase
{
    public static class ToolBaseFunctions
    {
        /// <summary>Releases a real COM object; anything else is left alone.</summary>
        public static void ReleaseCOM(object o)
        {
            if (o != null && Marshal.IsComObject(o))
                Marshal.ReleaseComObject(o);
        }

        public static void SetStatusBar(SolidEdgeFramework_VALRETIA.Application application, string text)
        {
            if (application != null)
                application.StatusBar = text;
        }
    }

    /// <summary>Actions that are to run after the host has finished a command.</summary>
    public class PostActionInfo
    {
        public bool DoPostAction { get; set; }
        public int LastCommandID { get; private set; } = -1;

        public virtual void ClearActions()
        {
            LastCommandID = -1;
        }

        public virtual bool IsPostActionsNeeded(int LastCommandID)
        {
            this.LastCommandID = LastCommandID;
            return LastCommandID >= 0;
        }

        public override string ToString()
        {
            return "Post actions after command " + LastCommandID;
        }
    }

    /// <summary>One command: its texts from the language file, its behaviour and its dialogs.</summary>
    public class CommandDefinition
    {
        public CommandDefinition(int CommandId)
        {
            this.CommandId = CommandId;
        }

        public int CommandId { get; }
        /// <summary>Section of the command's keys in the language file.</summary>
        public string CommandNLSSection { get { return "Command" + CommandId; } }
        public string CommandText { get; set; }
        public string CommandToolTip { get; set; }
        public string CommandGroup { get; set; }
        public string CommandIcon { get; set; }
        public int CommandStyle { get; set; }
        public string CommandStatusText { get; set; }
        /// <summary>True ends the command right after its first step.</summary>
        public bool RunAndTerminate { get; set; } = true;
        public StandardCommandBehavior Behavior { get; set; }
        /// <summary>Form types implementing IDialog; the index is the dialog index.</summary>
        public List<Type> DialogTypes { get; } = new List<Type>();
        public bool DoDialog { get; set; }
    }

    /// <summary>The commands of one environment, by its category id.</summary>
    public class EnvCommands
    {
        public string Catid { get; set; }
        public Collection<int> CommandIDs { get; set; } = new Collection<int>();
    }

    public abstract class ToolCommandsBase
    {
        protected List<CommandDefinition> _CommandDefinitions = new List<CommandDefinition>();
        protected List<EnvCommands> _Environments = new List<EnvCommands>();

        public List<CommandDefinition> CommandDefinitions { get { return _CommandDefinitions; } }
        public List<EnvCommands> Environments { get { return _Environments; } }
        public bool TestActivation { get; set; }

        /// <summary>1 when the command is enabled, 0 when not.</summary>
        public abstract int GetActivation(int CmdId, SolidEdgeFramework_VALRETIA.Application SEAppl);
    }

    /// <summary>A dialog made and shown by the framework for a command.</summary>
    public interface IDialog
    {
        /// <summary>Called once after the dialog is made, before it is shown.</summary>
        void InitDialog(CommandHandler CmdHandler, int DialogIndex);

        public class DialogDisplayInformation
        {
            public bool Floating { get; set; }
            public int Left { get; set; }
            public int Top { get; set; }
            public int Width { get; set; }
            public int Height { get; set; }
        }
    }

    /// <summary>What a command does at each step; the framework calls it.</summary>
    public class StandardCommandBehavior
    {
        public virtual Type StepStatesType { get { return null; } }

        public virtual BehaviorHandler.EStateResult InitStep(BehaviorHandler BHandler)
        {
            return BehaviorHandler.EStateResult.True;
        }

        /// <summary>Sets the dialog's place before it is shown.</summary>
        public virtual void InitDialog(CommandHandler CmdHandler, int DialogIndex) { }

        /// <summary>Copies the dialog's last place into the command's dialog information.</summary>
        public virtual void SaveDialog(CommandHandler CmdHandler, int DialogIndex, IDialog.DialogDisplayInformation DialogInfo)
        {
            CommandHandler.DialogInformation DI = CmdHandler.Dialogs[DialogIndex];
            DI.DialogFloating = DialogInfo.Floating;
            DI.Left = DialogInfo.Left;
            DI.Top = DialogInfo.Top;
            DI.Width = DialogInfo.Width;
            DI.Height = DialogInfo.Height;
        }

        public virtual void InitCommandBar(CommandHandler CmdHandler) { }

        public virtual BehaviorHandler.EStateResult SwitchFunction(BehaviorHandler BHandler, int NewStep, ref int SwitchToStep)
        {
            return BehaviorHandler.EStateResult.Continue;
        }

        public virtual void DeactivateEventFunction(BehaviorHandler BHandler) { }

        public virtual void ReactivateEventFunction(BehaviorHandler BHandler) { }
    }

    /// <summary>Runs the steps of one command's behaviour.</summary>
    public class BehaviorHandler
    {
        /// <summary>Continue keeps the command running; True or False ends it.</summary>
        public enum EStateResult { Continue, True, False }

        public enum ESwitchTransition { Empty, Next }

        internal BehaviorHandler(CommandHandler parent)
        {
            Parent = parent;
        }

        public CommandHandler Parent { get; }
        public string UserPrompt { get; set; } = "";
        /// <summary>While set, ActivateDialog hides the dialog instead of showing it.</summary>
        public bool FormHiddenBySteps { get; set; }

        public EStateResult SwitchState(ESwitchTransition Transition, int NewStep)
        {
            int switchTo = NewStep;
            EStateResult result = Parent.Definition.Behavior.SwitchFunction(this, NewStep, ref switchTo);
            if (result == EStateResult.Continue && switchTo != NewStep)
                return SwitchState(ESwitchTransition.Next, switchTo);
            if (result != EStateResult.Continue)
                Parent.TerminateCommand();
            return result;
        }

        public void ActivateDialog(int DialogIndex)
        {
            Parent.ShowDialog(DialogIndex, !FormHiddenBySteps);
        }
    }

    /// <summary>One run of a command: its handler, dialogs, options and texts.</summary>
    public class CommandHandler
    {
        public class DialogInformation
        {
            public Type DialogType { get; set; }
            public Form Dialog { get; set; }
            public bool DialogFloating { get; set; }
            public int Left { get; set; }
            public int Top { get; set; }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        private readonly PostActionInfo _PostActions;
        private BehaviorHandler _BHandler;

        public CommandHandler(CommandDefinition Definition, SolidEdgeFramework_VALRETIA.Application SEApplication, ToolOptions ToolOptions, NLS ToolNls, PostActionInfo PostActions)
        {
            this.Definition = Definition;
            this.SEApplication = SEApplication;
            this.ToolOptions = ToolOptions;
            this.ToolNls = ToolNls;
            _PostActions = PostActions;
        }

        public CommandDefinition Definition { get; }
        public SolidEdgeFramework_VALRETIA.Application SEApplication { get; }
        public ToolOptions ToolOptions { get; }
        public NLS ToolNls { get; }
        public List<DialogInformation> Dialogs { get; } = new List<DialogInformation>();
        public bool IsRunning { get; private set; }
        public BehaviorHandler BHandler { get { return _BHandler; } }

        /// <summary>Starts the command: dialog places, command bar, then the behaviour's first step.</summary>
        public void Run()
        {
            IsRunning = true;
            _BHandler = new BehaviorHandler(this);
            SEApplication.CommandActivation += OnCommandActivation;
            if (Definition.DoDialog)
            {
                for (int i = 0; i < Definition.DialogTypes.Count; i++)
                {
                    Dialogs.Add(new DialogInformation() { DialogType = Definition.DialogTypes[i] });
                    Definition.Behavior.InitDialog(this, i);
                }
            }
            Definition.Behavior.InitCommandBar(this);
            ToolBaseFunctions.SetStatusBar(SEApplication, Definition.CommandStatusText);
            BehaviorHandler.EStateResult result = Definition.Behavior.InitStep(_BHandler);
            if (result != BehaviorHandler.EStateResult.Continue || Definition.RunAndTerminate)
                TerminateCommand();
        }

        internal void ShowDialog(int DialogIndex, bool visible)
        {
            DialogInformation DI = Dialogs[DialogIndex];
            if (DI.Dialog == null)
            {
                if (!visible)
                    return;
                DI.Dialog = (Form)Activator.CreateInstance(DI.DialogType);
                DI.Dialog.StartPosition = FormStartPosition.Manual;
                DI.Dialog.Left = DI.Left;
                DI.Dialog.Top = DI.Top;
                if (DI.Width > 0 && DI.Height > 0)
                    DI.Dialog.Size = new System.Drawing.Size(DI.Width, DI.Height);
                ((IDialog)DI.Dialog).InitDialog(this, DialogIndex);
            }
            if (visible)
                DI.Dialog.Show();
            else
                DI.Dialog.Hide();
        }

        /// <summary>
        /// Ends the command: each dialog's place goes to SaveDialog, the dialogs close, the private
        /// options are saved and the post actions are asked for and cleared.
        /// </summary>
        public void TerminateCommand()
        {
            if (!IsRunning)
                return;
            IsRunning = false;
            for (int i = 0; i < Dialogs.Count; i++)
            {
                Form dialog = Dialogs[i].Dialog;
                if (dialog != null)
                {
                    System.Drawing.Rectangle bounds = dialog.WindowState == FormWindowState.Normal ? dialog.Bounds : dialog.RestoreBounds;
                    Definition.Behavior.SaveDialog(this, i, new IDialog.DialogDisplayInformation()
                    {
                        Floating = Dialogs[i].DialogFloating,
                        Left = bounds.Left,
                        Top = bounds.Top,
                        Width = bounds.Width,
                        Height = bounds.Height,
                    });
                    dialog.Close();
                    dialog.Dispose();
                    Dialogs[i].Dialog = null;
                }
            }
            SEApplication.CommandActivation -= OnCommandActivation;
            ToolBaseFunctions.SetStatusBar(SEApplication, "");
            ToolOptions.SavePrivateOptions();
            if (_PostActions != null)
            {
                _PostActions.IsPostActionsNeeded(Definition.CommandId);
                _PostActions.ClearActions();
            }
        }

        /// <summary>A host command deactivates the running command and reactivates it when done.</summary>
        private void OnCommandActivation(bool active)
        {
            if (active)
                Definition.Behavior.ReactivateEventFunction(_BHandler);
            else
                Definition.Behavior.DeactivateEventFunction(_BHandler);
        }
    }
}
