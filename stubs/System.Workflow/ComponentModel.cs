// Stand-in for the Windows Workflow Foundation 3 engine (System.Workflow.ComponentModel), which
// Mono ships only as empty shells: just the members that Workflow1 and its start call.
using System.Collections.Generic;

namespace System.Workflow.ComponentModel
{
    public class Activity
    {
        public string Name
        { get; set; }

        private bool enabled = true;
        /// <summary>
        /// A disabled activity is skipped when its parent runs.
        /// </summary>
        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        protected internal virtual void Execute()
        {
        }
    }

    public class CompositeActivity : Activity
    {
        private List<Activity> activities = new List<Activity>();
        public List<Activity> Activities
        {
            get { return activities; }
        }

        protected bool CanModifyActivities
        { get; set; }

        /// <summary>
        /// Runs the enabled child activities in order.
        /// </summary>
        protected internal override void Execute()
        {
            foreach (Activity activity in Activities)
            {
                if (activity.Enabled)
                    activity.Execute();
            }
        }
    }
}

namespace System.Workflow.ComponentModel.Compiler
{
}

namespace System.Workflow.ComponentModel.Serialization
{
}

namespace System.Workflow.ComponentModel.Design
{
}
