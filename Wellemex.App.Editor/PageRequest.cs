/*
 * Carries a page number and a page size as a DynamicData IPageRequest; GoTo builds one from both
 * values without checking them.
 */
namespace Wellemex.App.Editor
{
    using DynamicData;

    public class PageRequest : IPageRequest
    {
        public static PageRequest GoTo(int page, int size)
        {
            return new PageRequest()
            {
                Page = page,
                Size = size
            };
        }

        public int Page { get; set; }

        public int Size { get; set; }
    }
}
