/*
 * Wraps a native ICTurnRestrictions pointer that is either adopted from the caller or created by
 * CreateIntObj. Dispose(bool) releases it through FreeIntObj only when disposing is false.
 */
namespace MireVo
{
    /// <summary>
    /// Represents class to manage turn restrictions.
    /// </summary>
    public partial class TurnRestrictions
    {
        internal unsafe ICTurnRestrictions* m_pIntObj;

        internal unsafe TurnRestrictions(ICTurnRestrictions* pIntObj)
        {
            this.m_pIntObj = pIntObj;
        }

        public TurnRestrictions()
        {
            this.CreateIntObj();
        }

        void Init()
        {
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
            {
                // release unmanaged resource.
                this.FreeIntObj();
            }
        }
    }
}
