.=Effect401: MeshFilter, MeshRenderer(sharedMaterials=Effect401)
