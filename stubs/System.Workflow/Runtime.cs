// Stand-in for the Windows Workflow Foundation 3 runtime (System.Workflow.Runtime), which Mono
// ships only as an empty shell: just the members that the start of wfTest calls.
using System.Collections.Generic;
using System.Workflow.Activities;

namespace System.Workflow.Runtime
{
    public class WorkflowRuntime
    {
        private Dictionary<Guid, WorkflowInstance> instances = new Dictionary<Guid, WorkflowInstance>();

        public WorkflowInstance CreateWorkflow(Type workflowType)
        {
            WorkflowInstance instance = new WorkflowInstance(
                (StateMachineWorkflowActivity)Activator.CreateInstance(workflowType));
            instances.Add(instance.InstanceId, instance);
            return instance;
        }

        public WorkflowInstance GetWorkflow(Guid instanceId)
        {
            return instances[instanceId];
        }
    }

    public class WorkflowInstance
    {
        internal WorkflowInstance(StateMachineWorkflowActivity workflow)
        {
            InstanceId = Guid.NewGuid();
            Workflow = workflow;
        }

        public Guid InstanceId
        { get; private set; }

        internal StateMachineWorkflowActivity Workflow
        { get; private set; }

        /// <summary>
        /// Enters the state named by InitialStateName.
        /// </summary>
        public void Start()
        {
            Workflow.EnterState(Workflow.InitialStateName);
        }
    }
}
