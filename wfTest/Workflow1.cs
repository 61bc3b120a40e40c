/*
 * Defines a state machine workflow whose starting state, Workflow1InitialState, is empty, and
 * whose second state, stateActivity1, holds a disabled event-driven activity and an initialization
 * step that shows a message box.
 */
namespace wfTest
{
    using System;
    using System.ComponentModel.Design;
    using System.Workflow.ComponentModel.Compiler;
    using System.Workflow.ComponentModel.Serialization;
    using System.Workflow.ComponentModel;
    using System.Workflow.ComponentModel.Design;
    using System.Workflow.Activities;
    using System.Workflow.Activities.Rules;

    public sealed class Workflow1 : StateMachineWorkflowActivity
    {
        private CodeActivity codeActivity1;
        private StateInitializationActivity stateInitializationActivity1;
        private EventDrivenActivity eventDrivenActivity1;
        private StateActivity stateActivity1;
        private StateActivity Workflow1InitialState;

        public Workflow1()
        {
            // Builds the activity tree and sets the initial state name.
            InitializeComponent();
        }

        [System.Diagnostics.DebuggerNonUserCode]
        private void InitializeComponent()
        {
            this.CanModifyActivities = true;
            this.codeActivity1 = new CodeActivity();
            this.stateInitializationActivity1 = new StateInitializationActivity();
            this.eventDrivenActivity1 = new EventDrivenActivity();
            this.stateActivity1 = new StateActivity();
            this.Workflow1InitialState = new StateActivity();
            // 
            // codeActivity1
            // 
            this.codeActivity1.Name = "codeActivity1";
            this.codeActivity1.ExecuteCode += new EventHandler(this.codeActivity1_ExecuteCode);
            // 
            // stateInitializationActivity1
            // 
            this.stateInitializationActivity1.Activities.Add(this.codeActivity1);
            this.stateInitializationActivity1.Name = "stateInitializationActivity1";
            // 
            // eventDrivenActivity1
            // 
            this.eventDrivenActivity1.Enabled = false;
            this.eventDrivenActivity1.Name = "eventDrivenActivity1";
            // 
            // stateActivity1
            // 
            this.stateActivity1.Activities.Add(this.eventDrivenActivity1);
            this.stateActivity1.Activities.Add(this.stateInitializationActivity1);
            this.stateActivity1.Name = "stateActivity1";
            // 
            // Workflow1InitialState
            // 
            this.Workflow1InitialState.Name = "Workflow1InitialState";
            // 
            // Workflow1
            // 
            this.Activities.Add(this.Workflow1InitialState);
            this.Activities.Add(this.stateActivity1);
            this.CompletedStateName = null;
            this.DynamicUpdateCondition = null;
            this.InitialStateName = "Workflow1InitialState";
            this.Name = "Workflow1";
            this.CanModifyActivities = false;
        }
        
        /// <summary>
        /// Handles codeActivity1's ExecuteCode event, so it runs when stateActivity1 initializes.
        /// </summary>
        private void codeActivity1_ExecuteCode(object sender, System.EventArgs e)
        {
            System.Windows.Forms.MessageBox.Show("Workflow starts");
        }
    }
}
