// Stand-in for BestHTTP (BestHTTP.Forms): the game's files only import the namespace and use none of its
// members; the forms' base class is here so that the namespace exists.
namespace BestHTTP.Forms
{
    public class HTTPFormBase
    {
    }
}
