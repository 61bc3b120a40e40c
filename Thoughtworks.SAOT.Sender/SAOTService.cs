/*
 * The generic DoWork calls the given delegate with the args array and returns its result; the
 * parameterless DoWork does nothing.
 */
using System.ServiceModel;
using Thoughtworks.SAOT.Object;

namespace Thoughtworks.SAOT.Sender
{
    public class SAOTService: ISAOTService
    {
        public T DoWork<T>(MyMethod<T> myInvoker, params object[] args)
        {
              return myInvoker(args);
        }
        #region ISAOTService Members

        public void DoWork()
        {
            
        }

        #endregion
    }
}
