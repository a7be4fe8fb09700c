// Stands in for Steamworks.NET's CallResult: the answer to an asynchronous call, handed to its delegate by SteamAPI.RunCallbacks.
namespace Steamworks
{
    public abstract class CallResult
    {
        internal abstract void Deliver(object result, bool bIOFailure);
    }

    public sealed class CallResult<T> : CallResult
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        private APIDispatchDelegate m_Func;

        public static CallResult<T> Create(APIDispatchDelegate func = null)
        {
            return new CallResult<T>(func);
        }

        public CallResult(APIDispatchDelegate func = null)
        {
            m_Func = func;
        }

        /// <summary>
        /// Waits for the call's answer; it arrives on the next SteamAPI.RunCallbacks.
        /// </summary>
        public void Set(SteamAPICall_t hAPICall)
        {
            SteamAPI.Await(hAPICall, this);
        }

        internal override void Deliver(object result, bool bIOFailure)
        {
            if (m_Func != null)
                m_Func((T)result, bIOFailure);
        }
    }
}
