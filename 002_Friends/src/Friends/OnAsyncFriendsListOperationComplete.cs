/*
 * Declares a callback that receives a user id and an integer type.
 */
namespace Friends
{
    public delegate void OnAsyncFriendsListOperationComplete(int userId, int type);
}
