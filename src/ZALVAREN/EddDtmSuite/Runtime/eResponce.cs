namespace ZALVAREN.EddDtmSuite.Runtime {
    /// <summary>
    /// Is used to create SuccesOrnot enumerator
    /// </summary>
    public enum eResponce {
        /// <summary>
        /// The result codes continue the same chain, so they never collide with a method ID. ok is
        /// 82 and failed is 83.
        /// </summary>
        ok = eIFdtFunctionBlockData.next,
        failed,
        next
    }
}
