.=Effect100: MeshFilter, MeshRenderer(sharedMaterials=Effect100)
