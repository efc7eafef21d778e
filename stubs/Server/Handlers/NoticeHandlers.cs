// Stand-in server: the notices (NoticeDM). The server publishes Notices (one to start with, under Info);
// /notice/fetchNoticeListInfo answers a category's page of them (PageSize a page), each new to a user that has not
// fetched since it was published (the request's fetched_at, else the user's last fetch), with the new arrivals
// counted a category, and records the fetch (UserState.NoticesFetchedAt: fetchHomeInfo's unread counts);
// /notice/fetchNotice answers one by id (none for an unknown id).
using System.Collections.Generic;
using System.Linq;

namespace Server
{
    public static class NoticeHandlers
    {
        private const int PageSize = 10;

        /// <summary>The published notices: notice_id, category (NoticeCategory), title, summary, detail, published_at.</summary>
        public static readonly List<Dictionary<string, object>> Notices = new List<Dictionary<string, object>> {
            new Dictionary<string, object> {
                { "notice_id", 1L }, { "category", 1L }, { "title", "Welcome" }, { "summary", "The stand-in server is open." },
                { "detail", "The stand-in server is open." }, { "published_at", JobHandlers.Now() },
            },
        };

        public static void Register(ApiHandlers api)
        {
            api.Handlers["/notice/fetchNoticeListInfo"] = req => FetchNoticeListInfo(api.User, req);
            api.Handlers["/notice/fetchNotice"] = req => Answer.Ok(new Dictionary<string, object> {
                { "notice", Notices.Where(n => JobHandlers.Long(n, "notice_id") == JobHandlers.Long(req, "notice_id")).Select(n => Item(n, 0)).FirstOrDefault() },
            });
        }

        /// <summary>The notices of a category published since the user's last fetch.</summary>
        public static long Unread(UserState user, long category)
        {
            return Notices.Count(n => JobHandlers.Long(n, "category") == category && JobHandlers.Long(n, "published_at") > user.NoticesFetchedAt);
        }

        private static Answer FetchNoticeListInfo(UserState user, Dictionary<string, object> req)
        {
            var fetchedAt = req.ContainsKey("fetched_at") && req["fetched_at"] != null ? JobHandlers.Long(req, "fetched_at") : user.NoticesFetchedAt;
            user.NoticesFetchedAt = JobHandlers.Now();
            var inCategory = Notices.Where(n => JobHandlers.Long(n, "category") == JobHandlers.Long(req, "category")).ToList();
            var page = (int)System.Math.Max(1, JobHandlers.Long(req, "page"));
            var counts = new List<object>();
            foreach (var category in new[] { 1L, 2L, 3L })
            {
                counts.Add(category);
                counts.Add((long)Notices.Count(n => JobHandlers.Long(n, "category") == category && JobHandlers.Long(n, "published_at") > fetchedAt));
            }
            return Answer.Ok(new Dictionary<string, object> {
                { "notices", inCategory.Skip((page - 1) * PageSize).Take(PageSize).Select(n => (object)Item(n, fetchedAt)).ToList() },
                { "current_page", (long)page },
                { "page_count", (long)System.Math.Max(1, (inCategory.Count + PageSize - 1) / PageSize) },
                { "new_arrivals_counts", counts },
                { "fetched_at", JobHandlers.Now() },
                { "pre_fetched_at", fetchedAt == 0 ? null : (object)fetchedAt },
            });
        }

        private static Dictionary<string, object> Item(Dictionary<string, object> notice, long fetchedAt)
        {
            var item = new Dictionary<string, object>(notice);
            item.Remove("category");
            item["is_new_arrivals"] = JobHandlers.Long(notice, "published_at") > fetchedAt;
            return item;
        }
    }
}
