using System;
using System.Collections.Generic;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.IO;

namespace Obledex.PLC.Define.Project
{
    /// <summary>
    /// The tags of a module or device: addresses, default names, the duplicate check and the tag INI file.
    /// </summary>
    public interface ITagBehavior
    {
        List<ITag> GetAllTagList();
        void ClearAllTag();
        void SetTagInfo();
        void SetDefaultName(string name, bool skipAlreadyExist, Func<Guid, string, string> AutoCorrectTagName);
        void LoadTagFromFile(List<TagInfo> tagList);
        void SaveTagToFile(Ini ini, string location, ReferenceInt tagCount, ReferenceInt noTagNameCount, Guid targetGuid);
        bool CheckTagNameDeplicate(Guid tagGuid, string newName);
    }
}
