.=T2: MeshFilter, MeshRenderer(sharedMaterials=T2)
