
/*
 * Field-less request that only tags itself as a current-status transaction.
 */
namespace SimpleShareWPF.engine
{
    public class GetCurrentStatus : SSTransactionData
    {
        public GetCurrentStatus()
        {
            transactionType = TransactionType.ETransGetCurrentStatus;
        }
    }
}
