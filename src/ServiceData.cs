/*
 * A string-keyed store of strings whose indexer never throws on a missing key.
 */
using System.Collections.Generic;

public class ServiceData {

    public Dictionary<string, string> serviceData = new Dictionary<string, string>();

    public string this[string key] {
        get {

            if (!this.serviceData.ContainsKey(key)) {
                // Reading an absent key saves an empty string under it, so reads also grow the
                // dictionary.
                this.serviceData.Add(key, string.Empty);
            }
            return this.serviceData[key];
        }
        set {

            if (!this.serviceData.ContainsKey(key)) {
                this.serviceData.Add(key, value);
            } else {
                this.serviceData[key] = value;
            }
        }
    }
}
