/*
 * Field-less request carrying only its plan transaction tag, ETransGetPlan.
 */
namespace SimpleShareWPF.engine
{
    public class GetPlanData : SSTransactionData
    {
        public GetPlanData()
        {
            transactionType = TransactionType.ETransGetPlan;
        }
    }
}
