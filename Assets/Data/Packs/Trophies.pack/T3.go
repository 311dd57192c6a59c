.=T3: MeshFilter, MeshRenderer(sharedMaterials=T3)
