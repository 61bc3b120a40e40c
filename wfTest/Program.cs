namespace wfTest
{
    using System;
    using System.Workflow.Activities;
    using System.Workflow.Runtime;

    /// <summary>
    /// Starts Workflow1 and sets it into stateActivity1, whose initialization shows the
    /// "Workflow starts" box; the program ends once the box is closed.
    /// </summary>
    public class Program
    {
        static void Main(string[] args)
        {
            WorkflowRuntime workflowRuntime = new WorkflowRuntime();
            WorkflowInstance instance = workflowRuntime.CreateWorkflow(typeof(Workflow1));
            instance.Start();
            new StateMachineWorkflowInstance(workflowRuntime, instance.InstanceId).SetState("stateActivity1");
        }
    }
}
