.=II_Wristband: MeshFilter, MeshRenderer(sharedMaterials=II_Wristband)
