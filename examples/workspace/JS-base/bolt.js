AGM.Document.LoadScript("Feature3D.js");
Feature3D.Cylinder(diameter / 2, length);
