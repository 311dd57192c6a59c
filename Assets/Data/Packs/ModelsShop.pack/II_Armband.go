.=II_Armband: MeshFilter, MeshRenderer(sharedMaterials=II_Armband)
