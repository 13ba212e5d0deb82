
/*
 * Field-less request carrying only the invitation-list transaction tag.
 */
namespace SimpleShareWPF.engine
{
    public class GetInvitationList : SSTransactionData
    {
        public GetInvitationList()
        {
            transactionType = TransactionType.ETransGetInvitationList;
        }
    }
}
