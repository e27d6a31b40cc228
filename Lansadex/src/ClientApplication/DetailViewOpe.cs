/*
 * Works out where dragged thumbnails land in the shared photo list GD.PL and moves them there.
 * GetDropPos picks the drop target from the drag's starting index and the item under the pointer.
 * MoveSortClips then moves every dragged item, one by one, to the target's index in GD.PL.
 */
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Days.LrdUtility;
using Reactive.Bindings;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Days.ClientApplication
{
    /// <summary>
    /// DetailViewの座標取得や移動処理
    /// </summary>
    public class DetailViewOpe
    {
        private LrdGlobalData GD = LrdGlobalData.GetInstance();

        /// <summary>
        /// ォCラoわ        /// </summary>
        /// <param name="_ids">I郡</param>
        /// <param name="EnterImage">_ragEnter時oずるpごい</param>
        /// <returns></returns>
        public ImageFile GetDropPos(IEnumerable<ImageFile> _ids, ImageFile EnterImage)
        {
            // A null selection yields null, the same result as a drop past the last item.
            if (_ids == null) return null;

            int org_index = GD.PL.IndexOf(_ids.FirstObject());
            int dest_index = GD.PL.IndexOf(EnterImage);

            ImageFile image = EnterImage;
            // Downへ。
            if (org_index > dest_index)
            {
                // The target is the item just after the dragged block, found from the index of
                // _ids.FirstObject(). Example: 10 items, 3 dragged from index 5, entered at 2: 5 +
                // 3 = 8 < 10, so the item at index 8 is returned. With 2 dragged from index 8, 8 +
                // 2 reaches 10, so null is returned.
                if ((org_index + _ids.Count()) >= GD.PL.Count()) image = null;
                else image = GD.PL.ElementAt(org_index + _ids.Count());
            }
            return image;
        }

        /// <summary>
        /// IfileをC[hず        /// </summary>
        /// <param name="items">I郡</param>
        /// <param name="ifile">Ac[hw</param>
        /// <param name="IsSetting">Cti=Rffe-=[hj</param>
        public void MoveSortClips(List<ImageFile> items, ImageFile ifile, bool? IsSetting)
        {
            int source_index = GD.PL.IndexOf(ifile);
            int dest_index = GD.PL.IndexOf(items[0]);

            // A null IsSetting counts as false. When it is true, the target index moves one step,
            // depending on whether ifile is a setting item and on which side of the first dragged
            // item it lies.
            if (IsSetting.GetValueOrDefault())
            {
                // Up
                if (!ifile.editItem.IsSettingItem)
                {
                    if (source_index > dest_index) source_index++;
                    else { }
                }
                // Down
                else
                {
                    if (source_index < dest_index) source_index--;
                    else { }
                }
            }

            if(source_index<dest_index)
            {
                // This reverses the caller's list in place. Moving up, each item moved to the same
                // index pushes the earlier ones down. Example: [A,B,C,D,E] with D and E moved to
                // index 0 gives [E,D,A,B,C] unless the list is reversed first; reversed, it gives
                // [D,E,A,B,C].
                items.Reverse();    // pごいイbダqのために反r
            }

            foreach (ImageFile item in items)
            {
                int index = GD.PL.IndexOf(item);
                GD.PL.Move(index, source_index);
            }
        }
    }
}
