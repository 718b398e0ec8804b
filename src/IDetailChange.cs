/*
 * Receiver for changes to a plugin's detail value, given the old and new values.
 */
using System;

namespace CatChecker.PluginLibrary
{
    public interface IDetailChange
    {
        void OnDetailChange(Object oldDetail, Object newDetail);
    }
}
