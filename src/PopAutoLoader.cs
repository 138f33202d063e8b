/*
 * Adds a CloudType and save and load callbacks to DGAutoLoader.
 */
using UnityEngine;

public class PopAutoLoader : DGAutoLoader
{
    public CloudType    m_type;

    public System.Action            m_save;
    public System.Action            m_load;
}
