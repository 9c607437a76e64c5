/*
 * Supplies the build's commit id and build number from a ScriptableObject. On first use, Instance
 * loads the asset named Version from a Resources folder and caches it, falling back to a new
 * in-memory instance when no such asset loads.
 */
using UnityEngine;

public sealed class VersionProvider : ScriptableObject
{
    const string versionSettingsAssetName = "Version";
    const string versionSettingsPath = "Resources";
    const string versionSettingsAssetExtension = ".asset";
    static VersionProvider instance;

    public string Commit
    {
        get { return m_Commit; }
        set { m_Commit = value; DirtyEditor(); }
    }

    [SerializeField]
    private string m_Commit = "none-auto";

    public int BuildNumber
    {
        get { return m_BuildNumber; }
        set { m_BuildNumber = value; DirtyEditor(); }
    }

    [SerializeField]
    private int m_BuildNumber = 1;

    public static VersionProvider Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Resources.Load(versionSettingsAssetName) as VersionProvider;
                if (instance == null)
                {
                    // The fallback is not an asset and carries the field defaults, commit
                    // none-auto and build number 1.
                    instance = CreateInstance<VersionProvider>();
                }
            }

            return instance;
        }
    }

    public static void DirtyEditor() { }
}
