.=T1: MeshFilter, MeshRenderer(sharedMaterials=T1)
