/*
 * A string-keyed settings dictionary that starts with one "adVendor" entry.
 */
using System.Collections.Generic;

public class MoPubMediationSetting : Dictionary<string, object> {
    
    public MoPubMediationSetting (string adVendor) {        
        base.Add("adVendor", adVendor);
    }    
}
