/*
 * Note holds one memo's id, text and last-saved time, and Notes wraps the ObservableCollection of
 * them that the pages insert into, update and remove from.
 */
using System;
using System.Collections.ObjectModel;

namespace NoteBook
{
    /// <summary>
    /// 备忘
    /// </summary>
    public class Note
    {
        //编号
        public string Id { get; set; }
        //内容
        public string Content { get; set; }
        //时间
        public DateTime Time { get; set; }
    }

    /// <summary>
    /// 备忘列表
    /// </summary>
    public class Notes
    {
        public ObservableCollection<Note> NoteList { get; set; }

        public Notes()
        {
            NoteList = new ObservableCollection<Note>();
        }
    }
}
