/*
 * Maps an XML document for XmlSerializer. The root element carries a Version attribute and an
 * Inhalte wrapper element, and each Import child of that wrapper holds a Name and Value attribute
 * pair. Neither class validates anything, and XmlSerializer fills both through their public
 * setters.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;

/// <remarks/>
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="https://wolterskluwer.com/ImportPersonalstamm")]
[System.Xml.Serialization.XmlRootAttribute(Namespace="https://wolterskluwer.com/ImportPersonalstamm", IsNullable=false)]
[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public partial class ImportPersonalstamm {
    
    /// <summary>
    /// Null when the input has no Inhalte element. Otherwise each Import child becomes one entry,
    /// in document order.
    /// </summary>
    private ImportPersonalstammImport[] inhalteField;
    
    /// <summary>
    /// A byte, so the Version attribute must parse as 0 to 255 or deserialization fails; if the
    /// attribute is absent, the field stays 0.
    /// </summary>
    private byte versionField;
    
    /// <remarks/>
    [System.Xml.Serialization.XmlArrayItemAttribute("Import", IsNullable=false)]
    public ImportPersonalstammImport[] Inhalte {
        get {
            return this.inhalteField;
        }
        set {
            this.inhalteField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public byte Version {
        get {
            return this.versionField;
        }
        set {
            this.versionField = value;
        }
    }
}

/// <remarks/>
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="https://wolterskluwer.com/ImportPersonalstamm")]
[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public partial class ImportPersonalstammImport {
    
    /// <summary>
    /// A missing attribute leaves the field null, while an empty attribute gives an empty string.
    /// </summary>
    private string nameField;
    
    private string valueField;
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string Name {
        get {
            return this.nameField;
        }
        set {
            this.nameField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string Value {
        get {
            return this.valueField;
        }
        set {
            this.valueField = value;
        }
    }
}
