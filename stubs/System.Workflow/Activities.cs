// Stand-in for the Windows Workflow Foundation 3 engine (System.Workflow.Activities), which Mono
// ships only as empty shells: just the members that Workflow1 and its start call. It runs a state
// machine synchronously on the caller's thread.
using System.Workflow.ComponentModel;
using System.Workflow.Runtime;

namespace System.Workflow.Activities
{
    public class CodeActivity : Activity
    {
        public event EventHandler ExecuteCode;

        protected internal override void Execute()
        {
            if (ExecuteCode != null)
                ExecuteCode(this, EventArgs.Empty);
        }
    }

    public class StateInitializationActivity : CompositeActivity
    {
    }

    /// <summary>
    /// Waits for an event that this stand-in never raises, so it does not run on entering a state.
    /// </summary>
    public class EventDrivenActivity : CompositeActivity
    {
    }

    public class StateActivity : CompositeActivity
    {
        /// <summary>
        /// Entering a state runs its enabled StateInitializationActivity.
        /// </summary>
        protected internal override void Execute()
        {
            foreach (Activity activity in Activities)
            {
                if (activity.Enabled && activity is StateInitializationActivity)
                    activity.Execute();
            }
        }
    }

    public class StateMachineWorkflowActivity : StateActivity
    {
        public string InitialStateName
        { get; set; }
        public string CompletedStateName
        { get; set; }
        public object DynamicUpdateCondition
        { get; set; }

        internal void EnterState(string stateName)
        {
            Activities.Find(item => item.Name == stateName).Execute();
        }
    }

    public class StateMachineWorkflowInstance
    {
        private WorkflowInstance instance;

        public StateMachineWorkflowInstance(WorkflowRuntime runtime, Guid instanceId)
        {
            instance = runtime.GetWorkflow(instanceId);
        }

        public void SetState(string targetStateName)
        {
            instance.Workflow.EnterState(targetStateName);
        }
    }
}

namespace System.Workflow.Activities.Rules
{
}
