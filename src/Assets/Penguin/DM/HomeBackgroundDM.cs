/*
 * Supports the home background screen. It lists released backgrounds joined with the user's owned
 * images, and filters and sorts them by a filter/sorter query. It also finds the idol's selected
 * background and sends a new selection to the server. After a successful send, the returned user
 * model is applied before the caller's callback runs. HomeBackground blanks the asset paths of
 * unowned entries and the hint of owned ones.
 */
using System.Collections.Generic;
using System.Linq;
using static SelmeVel.Clock;
using SelmeVel.SVAPI;
using SelmeVel.Structure;
using Penguin.DM.Dbapi;
using Penguin.DM.SelmeVelDM;

namespace Penguin.DM
{
    public class HomeBackgroundDM
    {
        public static string BackgroundHintTitle
        {
            get { return LocaleDM.GetText("background_image", "ui_View_Idol_BackgroundChange_3"); }
        }

        public static SoundCueInfo GetSystemVoiceCueInfo(Idol idol)
        {
            return IdolVoiceDM.ChooseSoundCueInfo(VoiceScene.BackgroundScene, idol.IdolId);
        }

        public static HomeBackground GetHomeBackground(IList<HomeBackground> homeBackgroundList,
            Idol idol)
        {
            // First throws InvalidOperationException when no entry has the idol's selected id, for
            // example when the list was filtered down to owned backgrounds.
            return homeBackgroundList.Where(b => b.Id == idol.SelectedBackgroundImageId).First();
        }

        public static void UpdateHomeBackground(Idol idol, HomeBackground background,
            System.Action onSuccess)
        {
            new SetSelectedBackgroundImage().Send(
                new SelectedBackgroundImageRequest(idol.IdolId, background.Id),
                res =>
                {
                    // The local user model is updated from the response before onSuccess runs.
                    UserModelDiffDM.UpdateUserModel(res.UserModel);
                    onSuccess();
                });
        }

        public static IList<HomeBackground> GetHomeBackgroundList(int idolId)
        {
            // Uses the filter/sorter query stored for the BackgroundList scene.
            return GetHomeBackgroundList(idolId,
                FilterSorterDM.GetFilterSorterQuery(FilterSorterScene.BackgroundList));
        }

        public static IList<HomeBackground> GetHomeBackgroundList(int idolId, FilterSorterQuery query)
        {
            var ownedBackgroundImages = UserDM.UserBackgroundImageById;
            // When a Card filter's first condition is Acquired, only owned backgrounds pass the
            // Where below.
            var hasCardAcquired = query.Filters.Any(q => q.Key == FilterCondType.Card &&
                ((CardFilterCondition)q.Value.First()).Condition == CardFilterCond.Acquired);
            // This is a direct cast, so a Sorter of another type throws InvalidCastException. A
            // null Sorter leaves the list in display_priority order.
            var sorter = (SorterInfoCondition)query.Sorter;

            // Keeps only backgrounds released at or before the current Timestamp. The query is
            // deferred until ToList at the end.
            var backgrounds = BackgroundImageMaster.Select(
                    $"WHERE released_at <= {Timestamp.Value} ORDER BY display_priority ASC")
                .Select(m =>
                {
                    var owned = ownedBackgroundImages.ContainsKey(m.Id);
                    // Unowned backgrounds get an AcquiredAt of 0, so an ascending Acquired sort
                    // puts them first.
                    var acquiredAt = owned ? ownedBackgroundImages[m.Id].AcquiredAt : 0;

                    // Image entries use their own name, thumbnail and hint. Any other type is
                    // treated as the idol's system background: it takes the idol's name and the
                    // thumbnail for idolId, and has no hint.
                    if (m.Type == BackgroundImageType.Image)
                    {
                        return new HomeBackground(m.Id, m.Name, m.BackgroundAssetPath,
                            m.ThumbnailAssetPath,
                            owned, acquiredAt, m.Hint);
                    }
                    else
                    {
                        var systemBackgroundMaster = SystemBackgroundMaster.Get(idolId);
                        var idolMaster = IdolMaster.Get(idolId);

                        return new HomeBackground(m.Id, idolMaster.Name, m.BackgroundAssetPath,
                            systemBackgroundMaster.ThumbnailAssetPath,
                            owned, acquiredAt, null);
                    }
                }).Where(s => s != null && (!hasCardAcquired || s.Owned));

            if (sorter != null)
            {
                // Sorts by AcquiredAt for an Acquired sort and by Id for any other condition.
                // OrderBy is stable, so ties keep display_priority order.
                System.Func<HomeBackground, long> key = b => sorter.Condition == SortCond.Acquired ? b.AcquiredAt : b.Id;
                backgrounds = query.Order == SortOrder.Desc ? backgrounds.OrderByDescending(key) : backgrounds.OrderBy(key);
            }

            return backgrounds.ToList();
        }

        public class HomeBackground
        {
            public HomeBackground(int id, string name, string assetPath, string thumbnailPath, bool owned,
                long acquiredAt,
                string hint)
            {
                Id = id;
                Name = name;
                Owned = owned;
                AcquiredAt = acquiredAt;
                Hint = hint;

                // An owned background exposes its paths and clears its hint. An unowned one hides
                // both paths but keeps the hint, which tells the player how to obtain it.
                if (Owned)
                {
                    AssetPath = assetPath;
                    ThumbnailAssetPath = thumbnailPath;
                    Hint = string.Empty;
                }
                else
                {
                    AssetPath = string.Empty;
                    ThumbnailAssetPath = string.Empty;
                }
            }

            public int Id { get; private set; }
            public string Name { get; private set; }
            public string AssetPath { get; private set; }
            public string ThumbnailAssetPath { get; private set; }
            public bool Owned { get; private set; }
            public long AcquiredAt { get; private set; }
            public string Hint { get; private set; }
        }
    }
}
